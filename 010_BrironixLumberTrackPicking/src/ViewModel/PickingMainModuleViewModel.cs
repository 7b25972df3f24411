/*
 * Holds the picking module's title and a shipment search bar. The constructor sets the search
 * bar's button text to "Go", gives it placeholder text and turns on text-change listening.
 * TagNumber is a plain settable property.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
	public class PickingMainModuleViewModel
	{
		public string Title { get; private set; } = "LumberTrack Picking";
		public string TagNumber { get; set; }
		public HHHeaderSearchBarViewModel ShippingTagSearchViewModel { get; }

		public PickingMainModuleViewModel()
		{
			ShippingTagSearchViewModel = new HHHeaderSearchBarViewModel();
			ShippingTagSearchViewModel.SearchButtonText = "Go";
			ShippingTagSearchViewModel.SearchPlaceholder = "Search for a Shipment";
			ShippingTagSearchViewModel.IsTextChangeListenerEnabled = true;
		}
	}
}
