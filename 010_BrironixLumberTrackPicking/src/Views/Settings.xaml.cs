/*
 * Provides the settings page. Its codes master button takes the typed password and hands it to a
 * platform service from DependencyService. When that service accepts the password, the page opens
 * the codes master form the service supplied.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : HHContentPage, IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// Load fills this field by reference, and the form pushed on success is whatever it holds
        /// after that call.
        /// </summary>
        private CodesMasterForm codeMaster;
        public Settings ()
        {
            InitializeComponent();
            Title = "Settings";
        }

        private async void BtnCodesMaster_Clicked(object sender, EventArgs e)
        {
            // The password check and Load run on a thread-pool thread, so the handler returns to
            // the UI while loading goes on.
            await Task.Run(new Action(() =>
            {
                if (string.IsNullOrEmpty(this.passText.Text))
                {
                    MessageBox.Show("It is required to enter a password.", "Empty password", MessageBoxButtons.OK, this);
                    return;
                }
                else
                {
                    // A true result means the form in codeMaster is pushed. On false, IsProcessing
                    // is cleared instead.
                    if (DependencyService.Get<IDependencyCodesMaster>().Load(this.passText.Text, ref this.codeMaster))
                    {
                        // Navigation must run on the UI thread, and this code is on the Task.Run
                        // thread, so the push is posted to the main thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await this.Navigation.PushAsync(this.codeMaster, true);
                        });
                    }
                    else
                        this.IsProcessing = false;
                }
            }));
        }
        private void BtnPurge_Clicked(object sender, EventArgs e)
        {

        }

        private void BtnSeed_Clicked(object sender, EventArgs e)
        {

        }

    }
}
