/*
 * Lets the user enter a tag number and run the view model's tag lookup, then shows its outcome.
 * The shipment number is parsed once, when the page is built. After the message is dismissed, the
 * page opens the picking main module for the same shipment and order. That happens whether the
 * lookup reported errors or not, and only the message text differs. An empty tag number shows a
 * prompt and leaves the page where it is.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchTagForFunctions : ContentPage
    {
        private string postData = string.Empty;
        private FunctionOptions funcOption;
        private int shpNumber;

        private SearchTagForFunctionsViewModel viewModel;
        public SearchTagForFunctions(SearchTagForFunctionsViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            // If ShipmentNum is null or not numeric, shpNumber stays 0, so the main module is
            // later opened with shipment "0". Changes to ShipmentNum after construction are not
            // seen.
            int.TryParse(viewModel.ShipmentNum, out shpNumber);
            this.BindingContext = viewModel;
            this.btnOk.Clicked += BtnOk_Clicked;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void BtnOk_Clicked(object sender, EventArgs e)
        {
            // The constructor set BindingContext to the same view model, so vm and this.viewModel
            // refer to one object unless the binding context is replaced.
            SearchTagForFunctionsViewModel vm = (SearchTagForFunctionsViewModel)BindingContext;
            if (!string.IsNullOrEmpty(vm.TagNum))
            {
                // This is awaited so that Errors, ErrorMessage and Message are read only after the
                // lookup has finished.
                await vm.IdentifyFunctionality();
                if (vm.Errors)
                {
                    // The message box is awaited first, so navigation happens only after the user
                    // presses OK.
                    await MessageBox.Show(vm.ErrorMessage, "LumberTrack Picking", MessageBoxButtons.OK, this);
                    await Navigation.PushAsync(new PickingMainModule(new MobilePickingItemsViewModel(this.shpNumber.ToString(), this.viewModel.OrderNum), PickingMainModulOptions.ShpViewOptions.Normal));
                }
                else
                {
                    await MessageBox.Show(vm.Message, "LumberTrack Picking", MessageBoxButtons.OK, this);
                    await Navigation.PushAsync(new PickingMainModule(new MobilePickingItemsViewModel(this.shpNumber.ToString(), this.viewModel.OrderNum), PickingMainModulOptions.ShpViewOptions.Normal));
                }
            }
            else
                await MessageBox.Show("Please, enter a valid Tag Number.", "LumberTrack Picking", MessageBoxButtons.OK, this);
        }
    }
}
