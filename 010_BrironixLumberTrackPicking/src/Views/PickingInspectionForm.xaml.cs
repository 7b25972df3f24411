/*
 * Builds a truck inspection page for one shipment and order and binds it to a new view model,
 * showing that model's result message if it reports errors. The save toolbar icon first checks
 * Wi-Fi through the shared app session, then has the view model store the inspection. Only when it
 * reports success does the page show the result message and return to the previous page. A
 * PickingRemoteException wrapped in an AggregateException resets the whole app.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;

using Model = Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingInspectionForm : HHStatusBarContentPage
    {
        private readonly Model.Session session;
        private PickingTruckInspectionViewModel model;

        public PickingInspectionForm(string shipmentNumber, string orderNumber)
            : base()
        {
            InitializeComponent();

            var app = (App)Application.Current;
            // The session is kept so that ValidateConnectivity can read its Wi-Fi state on each
            // save.
            session = (Model.Session)app.Session;

            try
            {
                model = new PickingTruckInspectionViewModel(shipmentNumber, orderNumber);

                if (model.HasErrors)
                {
                    // The model is still bound below, so the page opens even when errors were
                    // reported.
                    MessageBox.Show(model.ResultMessage, false, true);
                }

                BindingContext = model;

                this.Title = "Inspection Form";

                // The handler is attached only when the view model was built without throwing, so
                // after a caught failure the save icon has no handler.
                saveIcon.Clicked += SaveIcon_Clicked;
            }
            catch (AggregateException ex)
            {
                // Only a PickingRemoteException inside the aggregate resets the app; any other
                // aggregate failure is shown to the user.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    ((ILumberTrackApp)Application.Current).Reset();
                }
                else
                {
                    MessageBox.Show(ex.GetBaseException().Message, false, true);
                }
            }
        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool connected = await ValidateConnectivity();
                if (connected)
                {
                    model.SetInspectionInfo();
                    if (model.InspectionSaved)
                    {
                        await MessageBox.Show(model.ResultMessage, false, true);
                        // Navigation back waits for the awaited message; an unsaved inspection
                        // keeps the user on this page.
                        await Navigation.PopAsync();
                    }
                }
                
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    ((ILumberTrackApp)Application.Current).Reset();
                }
            }
        }

        private Task<bool> ValidateConnectivity()
        {
            // The check runs on a separate task; when Wi-Fi is off, it awaits the alert and then
            // returns false, so the save is skipped.
            return Task.Run(async () =>
            {
                bool connected = false;

                if (session.IsWifiConnected)
                {
                    connected = true;
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                }

                return connected;
            });
        }


    }
}
