/*
 * A Xamarin.Forms page where the user picks source and destination locations and saves a quick
 * transfer through CreateQuickTransfersViewModel. The constructor fills both pickers from one
 * location list and selects the defaults, and picker changes copy the selected display text into
 * the view model. Saving runs SaveAsync behind a processing indicator, then either shows the first
 * error or shows the success message, closes the page and raises both transfer events with the
 * transfer reference.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuickTransfer : Common.UI.Controls.HHStatusBarContentPage
    {
        private readonly IDependencyCodesMasterActions codeMasterActions;

        public event EventHandler<string> TransferCreating;
        public event EventHandler<string> TransferCreated;

        private CreateQuickTransfersViewModel DataContext
        {
            get { return (CreateQuickTransfersViewModel)this.BindingContext; }
            set { this.BindingContext = value; }
        }

        public CreateQuickTransfer()
        {
            this.InitializeComponent();
            this.saveIcon.Clicked += this.OnSaved;
            base.BindingContext = new CreateQuickTransfersViewModel();
            this.codeMasterActions = DependencyService.Get<IDependencyCodesMasterActions>();

            // Result blocks the constructor until the lookup task finishes, so both pickers are
            // filled before the page is shown.
            var locs = this.codeMasterActions.GetLocations().Result;

            this.locations.Picker.ItemsSource = locs;
            this.locations.Picker.ItemDisplayBinding = new Binding("Key");
            this.locations.Picker.SelectedIndexChanged += this.OnSelectedItemChanged;

            var defLocs = this.codeMasterActions.GetFromCodesMaster("DEFAULTS", "LOC", string.Empty, string.Empty).Result;

            if (this.locations.Picker.Items?.Any() == true)
            {
                // IndexOf returns -1 when the default code is missing or not among the display
                // keys, which leaves the source unselected; setting the index fires
                // OnSelectedItemChanged, which sets Location.
                this.locations.Picker.SelectedIndex = this.locations.Picker.Items.IndexOf(defLocs?.FirstOrDefault()?.Val ?? "");
            }

            this.destLocations.Picker.ItemsSource = locs;
            this.destLocations.Picker.ItemDisplayBinding = new Binding("Key");
            this.destLocations.Picker.SelectedIndexChanged += this.OnDestLocationItemChanged;
            // This runs before the handler on the next line is attached, so only DestLocation is
            // set here, to the first location.
            this.destLocations.Picker.SelectedIndex = 0;
            // After this, every destination change also copies the current source selection into
            // Location again.
            this.destLocations.Picker.SelectedIndexChanged += this.OnSelectedItemChanged;
        }

        private void OnDestLocationItemChanged(object sender, EventArgs e)
        {
            // ElementAtOrDefault gives null for index -1, so clearing the selection clears
            // DestLocation.
            this.DataContext.DestLocation = this.destLocations.Picker.Items?.ElementAtOrDefault(this.destLocations.Picker.SelectedIndex);
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            this.DataContext.Location = this.locations.Picker.Items?.ElementAtOrDefault(this.locations.Picker.SelectedIndex);
        }

        private async void OnSaved(object sender, EventArgs e)
        {
            await this.SetProcessingAsync(true);
            try
            {
                var response = await ((CreateQuickTransfersViewModel)this.BindingContext).SaveAsync();
                // Only the first error is shown, and the page stays open so the user can retry.
                if (response.errors?.Any() == true)
                {
                    await Common.UI.Controls.MessageBox.Alert(response.errors?.ElementAtOrDefault(0)?._errorMsg ?? string.Empty, false, false, true, false);
                }
                else
                {
                    // TransferCreating is raised before the success alert, while TransferCreated
                    // is raised only after the page has been popped.
                    this.TransferCreating?.Invoke(this, response.TrnRef);

                    string message = response.ApiMessages.Messages.ElementAtOrDefault(0)?.procMsg ?? string.Empty;
                    SoundPlayer.PlaySuccess();
                    await this.DisplayAlert("LumberTrack Picking", message, "OK");

                    await this.Navigation.PopAsync();
                    this.TransferCreated?.Invoke(this, response.TrnRef);
                }
            }
            finally
            {
                // Running in finally clears the processing state even when SaveAsync or the alert
                // throws.
                await this.SetProcessingAsync(false);
            }
        }
    }
}
