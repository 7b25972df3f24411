/*
 * A page titled "Shipment Edit" whose OK button pushes a new PickingMainModule, built with a null
 * first argument and the Normal shipment view option, onto the navigation stack.
 */
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class EditPage : ContentPage
    {
        public EditPage()
        {
            InitializeComponent();

            Title = "Shipment Edit";
            btnOk.Clicked += BtnOk_Clicked;
        }

        async void BtnOk_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new PickingMainModule(null, PickingMainModulOptions.ShpViewOptions.Normal));
        }
    }
}
