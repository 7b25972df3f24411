/*
 * A consumption page where a tag number is entered. When the entry completes, the page checks
 * Wi-Fi through the app session and asks the view model to insert the tag. On success it shows the
 * view model's list and plays a success sound; on failure it plays an error sound and shows the
 * view model's message.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class ConsumptionEnterTag : HHStatusBarContentPage
    {
        ConsumptionEnterTagViewModel Model;
        Session session;
        public ConsumptionEnterTag(ConsumptionEnterTagViewModel model)
        {
            InitializeComponent();
            var app = (App)Application.Current;
            // ValidateConnectivity reads IsWifiConnected from this session.
            session = (Session)app.Session;
            Model = model;
            this.BindingContext = Model;
            entryTagNumValue.Completed += new EventHandler(Entry_Completed);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focuses the tag entry each time the page appears, so typing goes straight into it.
            entryTagNumValue.Entry.Focus();
        }

        private Task<bool> ValidateConnectivity()
        {
            // Returns false after alerting the user when Wi-Fi is off.
            return Task.Run<bool>(async () =>
            {
                var result = false;
                if (session.IsWifiConnected)
                {
                    result = true;
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true);
                }
                return result;
            });
        }

        private async void Entry_Completed(object sender, EventArgs e)
        {
            IsProcessing = true;
            // An empty tag number does nothing beyond toggling IsProcessing.
            if (!string.IsNullOrEmpty(Model.TagNum))
            {

                // BeginInvokeOnMainThread returns at once, so IsProcessing is reset before this
                // work runs.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var goodScan = await ValidateConnectivity();
                    if (goodScan)
                    {
                        Model.InsertTag();
                        if (Model.ResultOK)
                        {
                            TagInfoList.ItemsSource = Model.List;
                            SoundPlayer.PlaySuccess();
                        }
                        else
                        {
                            SoundPlayer.PlayError();
                            if (!string.IsNullOrEmpty(Model.TagNum))
                            {
                                await MessageBox.Show(Model.Message);
                            }
                        }
                        // The entry is cleared and refocused after both success and failure, but
                        // not when the connectivity check fails.
                        Model.TagNum = string.Empty;
                        entryTagNumValue.Entry.Focus();
                    }
                });
            }
            IsProcessing = false;
        }
    }
}
