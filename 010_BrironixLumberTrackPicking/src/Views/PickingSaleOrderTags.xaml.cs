/*
 * Shows a sale order's tag headers from the given view model, and starts with the first header
 * selected when there are any.
 */
using System.Linq;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.SaleOrderTags;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickingSaleOrderTags : HHStatusBarContentPage
	{
		public PickingSaleOrderTags (GetSaleOrderTagsViewModel tagsModel)
		{
			InitializeComponent ();
            Title = "Order Tags";
            this.BindingContext = tagsModel;
            // If any part of the chain is null, the count is null and the test fails, so a missing
            // or empty header list leaves nothing selected.
            if (tagsModel.RootSaleOrderTags?.Tags?.TagHeader?.Count > 0)
                TagsInfoList.SelectedItem = tagsModel.RootSaleOrderTags?.Tags?.TagHeader?.FirstOrDefault();
        }
	}
}
