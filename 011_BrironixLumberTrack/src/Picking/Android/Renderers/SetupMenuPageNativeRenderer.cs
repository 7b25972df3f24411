/*
 * Renders the Settings page on Android and wires its RunSeed and Purge buttons to handlers.
 * Seeding first checks the session's Wi-Fi flag. It then downloads a seed file from the portal
 * transfer area through DependencyService, splits it into one command per line and hands the
 * commands to LocalData.RunSeed. A message box reports success or the exception text. Purging asks
 * for confirmation, then purges work orders, physical counts and shipments in that order, stopping
 * at the first view model that reports failure.
 */
#region Using Directives

using System;
using System.Collections;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Brironix.LumberTrack.Common.Android.CustomRenderers;
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

#endregion Using Directives

[assembly: ExportRenderer(typeof(Settings), typeof(Brironix.LumberTrack.Picking.Android.Renderers.SetupMenuPageNativeRenderer))]

namespace Brironix.LumberTrack.Picking.Android.Renderers
{
    public class SetupMenuPageNativeRenderer : HHContentPageRenderer
    {
        #region Fields
        /// <summary>
        /// Set from Element when a new page arrives; the detach step relies on it still holding the
        /// previous page.
        /// </summary>
        private Settings settings;
        /// <summary>
        /// Reused between seed runs and cleared before each fill, so commands from an earlier file
        /// never carry over.
        /// </summary>
        private ArrayList commands = new ArrayList();
        private string area = Common.Enums.AppAreas.PICKING_SEED;

        private string fileName = "SEED.SQL";

        private Session session;

        #endregion Fields

        #region Constructors
        public SetupMenuPageNativeRenderer() : base(Forms.Context)
        {
            App currentApplication = (App)Xamarin.Forms.Application.Current;
            session = (Session)((Common.LumberTrackApplication)Xamarin.Forms.Application.Current).Session;
        }
        #endregion

        #region Methods

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            // Detaches the handlers from the page held in settings when the renderer moves off an
            // old page or loses its element.
            if (e.OldElement != null || Element == null)
            {
                settings.FindByName<Button>("RunSeed").Clicked -= BtnSeed_Clicked;
                settings.FindByName<Button>("Purge").Clicked -= BtnPurge_Clicked;
            }

            if (e.NewElement != null)
            {
                settings = Element as Settings;
                settings.FindByName<Common.UI.Controls.HHIconButtonWithText>("RunSeed").Clicked += BtnSeed_Clicked;
                settings.FindByName<Common.UI.Controls.HHIconButtonWithText>("Purge").Clicked += BtnPurge_Clicked;
            }
        }

        private async void BtnPurge_Clicked(object sender, EventArgs e)
        {
            // All three view models are built before the prompt, and each Purge call is passed the
            // list from its own model.
            BatchListConsumptionViewModel ConsViewModel = new BatchListConsumptionViewModel();
            BatchPhysicalCountViewModel modelPC = new BatchPhysicalCountViewModel();
            BatchShippingViewModel modelShp = new BatchShippingViewModel();

            if (await MessageBox.Show("Are you certain you want to purge all exported  data?",
                                      "LumberTrack Picking",
                                      MessageBoxButtons.OKCancel,
                                      Xamarin.Forms.Application.Current.MainPage))
            {
                bool done = false;
                // Each later purge runs only if the one before returned true; for example, if the
                // physical-count purge fails, shipments are left alone and no success message
                // appears.
                done = await ConsViewModel.Purge(ConsViewModel.WorkOrderList);
                if (done)
                {
                    done = await modelPC.Purge(modelPC.PhysicalCountList);
                }
                if (done)
                {
                    done = await modelShp.Purge(modelShp.ShipmentList);
                }
                if (done)
                {
                    await MessageBox.Show("Purge successfully done.");
                }
            }
        }

        private Task<bool> ValidateConnectivity()
        {
            // Runs the check on a thread-pool task; when Wi-Fi is not connected it shows an alert
            // and yields false instead of throwing.
            return Task.Run(async () =>
            {
                bool result = false;
                if (session.IsWifiConnected)
                {
                    result = true;
                }
                else
                {
                    await Common.UI.Controls.MessageBox.Alert("Please, verify your Network Connection.");
                }
                return result;
            });
        }

        private async void BtnSeed_Clicked(object sender, EventArgs e)
        {
            try
            {
                var check = await RunSeed();
                if (check)
                    await MessageBox.Show("Seed successfully done.");
            }
            catch (Exception ex)
            {
                // A seed file missing from the server, or a command the database refuses.
                await MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Brings the seed file from the server's transfer area, one command a line, and passes
        /// the commands list to LocalData.RunSeed and returns its result.
        /// </summary>
        private async Task<bool> RunSeed()
        {
            if (!await ValidateConnectivity())
                return false;
            // A null result ends the run with false and no message, so the click handler shows
            // nothing.
            byte[] seed = await DependencyService.Get<Common.Interfaces.IDependencyWebServicePortalData>().PullTransferDataFile(area, fileName);
            if (seed == null)
                return false;
            commands.Clear();
            // Splitting on both CR and LF with empty entries removed handles either line ending:
            // "A;\r\nB;" gives the two commands "A;" and "B;".
            commands.AddRange(System.Text.Encoding.UTF8.GetString(seed).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            bool done = await LocalData.RunSeed(commands);
            return done;
        }

        #endregion Methods
    }
}
