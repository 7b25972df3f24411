/*
 * Edits connection settings. The constructor binds a new view model, and the save handler closes
 * the page or shows an error. Empty values close it at once; otherwise it closes only if the
 * model's URL test passes, with the error box titled by application type.
 */
using System;
using Xamarin.Forms;
using XLabs.Ioc;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public partial class ConnectionSetupPage : HHStatusBarContentPage
    {
        ConnectionSetupViewModel Model;

        public ConnectionSetupPage()
        {
            InitializeComponent();
            Model = new ConnectionSetupViewModel();
            // SaveClicked reads this object back by casting BindingContext but reads the error
            // text from Model, so both must stay the same instance.
            BindingContext = Model;
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            try
            {
                IsProcessing = true;
                var vm = (ConnectionSetupViewModel)BindingContext;
                string AppTitle = string.Empty;

                // Any application type other than Picking or Tally gets the FiberTrack title.
                if (vm.SettingsType == Common.Enums.ApplicationType.Picking)
                    AppTitle = "LumberTrack Picking";
                else if (vm.SettingsType == Common.Enums.ApplicationType.Tally)
                    AppTitle = "LumberTrack Tally";
                else
                    AppTitle = "FiberTrack";

                if (vm.isEmptyValues)
                    await Navigation.PopAsync();
                else if (await vm.TestUrl())
                    await Navigation.PopAsync();
                else
                    await MessageBox.Show(Model.ErrorMessage, AppTitle, MessageBoxButtons.OK, this);
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is caught here, and IsProcessing is reset in the finally
                // block.
                await MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, this);
            }
            finally
            {
                IsProcessing = false;
            }
        }
    }
}
