/*
 * Compiles its layout from XAML and shows whatever model object the caller passes, through data
 * binding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickingTagsPage : HHStatusBarContentPage
	{
		public PickingTagsPage(object model)
		{
			InitializeComponent();		
			// Bindings declared in the XAML resolve their paths against this model object.
			BindingContext = model;
		}
	}
}
