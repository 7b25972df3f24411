/*
 * Shows a logon page that either signs a user in against a mobile service or continues offline.
 * Both paths require a configured alternative URL and a true device-license flag on the shared app
 * object. Sign-in starts from the logon button or from completing the password entry, and both
 * lead to SignIn. SignIn resets the license flag, asks the web portal through RegisterMACAddress
 * whether this device is registered, then authorizes through the view model and sets session
 * values. IsProcessing is raised at the start of each path and cleared at its end.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Enums;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Interfaces;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogonScreen : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        private string sendConfig = string.Empty;
        private LogonViewModel logonViewModel = null;
        private ILumberTrackApp currentApp = null;
        private MasterDetailPage masterDetailPage = null;
        private HHNavigationPage navigationPage;

        public LogonScreen()
        {
            this.InitializeComponent();
            // Reads Result on the returned task, so construction blocks until the config lookup
            // completes.
            sendConfig = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig().Result;
            currentApp = (ILumberTrackApp)Xamarin.Forms.Application.Current;
            this.BindingContext = new LogonViewModel();
            // The handlers below use this same instance that the XAML binds to, so typed
            // credentials are visible to Authorize.
            logonViewModel = (LogonViewModel)this.BindingContext;
            logonButton.Clicked += LogonButton_Clicked;
            workOfflineButton.Clicked += WorkOfflineButton_Clicked;
            passText.Entry.Completed += Entry_Completed;
        }

        private async void Entry_Completed(object sender, EventArgs e)
        {
            await SignIn();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focuses the first empty credential field. If both are filled, focus is left
            // unchanged.
            if (string.IsNullOrEmpty(logonViewModel.UserName))
                userText.Entry.Focus();
            else if (string.IsNullOrEmpty(logonViewModel.Password))
                passText.Entry.Focus();
        }
        private async void WorkOfflineButton_Clicked(object sender, EventArgs e)
        {
            this.IsProcessing = true;
            // The offline path does not run the license check itself. It relies on whatever
            // IsDeviceLicensed value the app object already holds.
            if (string.IsNullOrEmpty(currentApp.UrlAlternative))
                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please go to Connection setup and enter a valid MobileService URL address.",
                                     "LumberTrack Picking",
                                     MessageBoxButtons.OK, this);
            else
            {
                if (currentApp.IsDeviceLicensed)
                {
                    // Builds the menu page inside Task.Run, then awaits the push of the finished
                    // page.
                    BatchMainMenu menu = await Task<BatchMainMenu>.Run(() => { return new BatchMainMenu(); });
                    await Navigation.PushAsync(menu);
                }
                else
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("You have exceeded the license count.",
                                     "LumberTrack Picking",
                                     MessageBoxButtons.OK, this);
            }
            this.IsProcessing = false;
        }

        private async void LogonButton_Clicked(object sender, EventArgs e)
        {
            await SignIn();
        }

        private Task ValidateDevice()
        {
            // The returned task completes only after the portal reply has been parsed. A failure
            // inside it surfaces to the awaiting SignIn.
            return Task.Run(async () =>
            {
                string licensekey = await RegisterMACAddress();

                // The reply is split on commas, and any token exactly equal to "FALSE" clears the
                // flag. For example, "TRUE,FALSE" marks the device unlicensed, while "TRUE" or
                // "false" leave it licensed.
                foreach (string keyVal in licensekey.Split(new char[] { ',' }))
                    if (keyVal == "FALSE")
                        currentApp.IsDeviceLicensed = false;
            });
        }

        private async Task SignIn()
        {
            IsProcessing = true;
            
            Exception exception = null;
            // Reset before every attempt, so only a fresh "FALSE" token from ValidateDevice can
            // block this sign-in.
            currentApp.IsDeviceLicensed = true;

            try
            {
                if (!string.IsNullOrEmpty(currentApp.UrlAlternative))
                {
                    //Run a background thread to check this
                    await ValidateDevice();
                    if (currentApp.IsDeviceLicensed)
                    {
                        // Session values are set only after Authorize returns true. A false result
                        // shows a retry message instead.
                        if ((await logonViewModel.Authorize()))
                        {
                            logonViewModel.session.SetSessionValues();

                            PickingMainClass main = new PickingMainClass(new MainScreenInventory());
                        }
                        else
                            await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Authentication failed. Please try again.",
                                              "LumberTrack Picking",
                                              MessageBoxButtons.OK, this);
                    }
                    else
                    {
                        await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("You have exceeded the license count.",
                                              "LumberTrack Picking",
                                              MessageBoxButtons.OK, this);
                    }

                }

                else
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please go to Connection setup and enter a valid MobileService URL address.",
                                              "LumberTrack Picking",
                                              MessageBoxButtons.OK, this);
                }
            }
            catch (Exception ex)
            {
                // The exception is captured here and shown after the try block. This covers
                // failures from the license request, authorization and session setup alike.
                exception = ex;
            }

            if (exception != null)
                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(exception.Message,
                                      "LumberTrack Picking",
                                     MessageBoxButtons.OK, this);
            exception = null;
            // Reached on every path, including caught errors, so the processing indicator is
            // always cleared when SignIn ends.
            IsProcessing = false;
        }

        private Task<string> RegisterMACAddress()
        {
            string result = string.Empty;
            // The URL is read on the calling thread before the work moves to Task.Run.
            string urlAlt = ((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative;

            return Task.Run<string>(async () =>
            {
                // Sends the upper-cased settings type and the alternative URL. The raw
                // comma-separated reply is returned for ValidateDevice to parse.
                result = await DependencyService.Get<IDependencyWebServicePortalData>().RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper(), urlAlt);

                return result;
            });
        }
    }
}
