/*
 * Handles the send-all action: marks the page busy, reads a send-file setting and requests storage
 * permission when it is "NO", asks the user to send or resend all, then builds the file with
 * matching arguments and refreshes. Errors are shown in an alert, and the busy state is cleared
 * afterward.
 */
using System;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    /// <summary>
    /// Page used to display batch tag data.
    /// </summary>
    /// <seealso cref="HHStatusBarContentPage"/>
    /// <seealso cref="IPermissionRequest{StoragePermission}"/>
    public partial class BatchTagCategories : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        private async void OnSendAllConfirm(object sender, EventArgs e)
        {
            try
            {
                await this.SetProcessingAsync(true);

                var options = new string[] { SEND_ALL, RESEND_ALL };

                this.configuration = await this.codeMasterActions.IsSendFileConfig();

                // Permission is requested only for the exact string "NO"; any other value skips
                // the request.
                if (this.configuration == "NO")
                {
                    await this.IsAllowToUse<StoragePermission>(true);
                }

                var answer = await Common.UI.Controls.MessageBox.Show(this, "Please select an option:", true, true, options);

                // An answer matching neither option leaves the page unchanged.
                switch (answer)
                {
                    case SEND_ALL:
                        this.CreateFile("W", true);
                        this.Refresh();
                        break;
                    case RESEND_ALL:
                        this.CreateFile("S", false);
                        this.Refresh();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Inserts a space into every "ConnectFailure" in the message before showing it.
                var exceptionMessage = ex.Message.Replace("ConnectFailure", "Connect Failure");
                await DisplayAlert("Error", exceptionMessage, "OK");
            }
            finally
            {
                await this.SetProcessingAsync(false);
            }
        }
    }
}
