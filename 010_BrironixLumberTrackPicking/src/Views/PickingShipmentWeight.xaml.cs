/*
 * Records a weight for one shipment on a Xamarin.Forms page. The constructor builds a
 * ShipmentWeightViewModel from the shipment string, shows its root message if it has errors, and
 * binds it to the page. Tapping the save icon checks Wi-Fi through the shared session, calls
 * SetWeight, shows the result message and closes the page once the model reports it saved. A
 * PickingRemoteException inside an AggregateException becomes a network alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingShipmentWeight : HHStatusBarContentPage
    {
        ShipmentWeightViewModel model;

        /// <summary>
        /// Taken from the App in the constructor; ValidateConnectivity reads its Wi-Fi flag.
        /// </summary>
        Model.Session session;

        public PickingShipmentWeight(string shp)
        {
            try
            {
                App app = (App)Application.Current;
                session = (Picking.Model.Session)app.Session;

                model = new ShipmentWeightViewModel(shp);

                if (model.HasErrors)
                {
                    MessageBox.Show(model.RootMessage, false, true);
                }

                // Set before InitializeComponent, so the XAML bindings resolve against the model
                // as they are created.
                BindingContext = model;

                InitializeComponent();

                // Only possible after InitializeComponent, which creates saveIcon.
                saveIcon.Clicked += SaveIcon_Clicked;
            }
            catch (AggregateException ex)
            {
                // Only a PickingRemoteException among the inner exceptions shows the alert; any
                // other AggregateException ends with no message.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    MessageBox.Alert("Please, verify your Network Connection.", true, false);
                }
            }
        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    model.SetWeight();

                    await MessageBox.Show(model.SaveResultMessage, false, true);
                    // When saving fails the page stays open, so the user can retry after reading
                    // the message.
                    if (model.IsSaved)
                    {
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false);
                }
            }
        }

        private Task<bool> ValidateConnectivity()
        {
            // Alerts and returns false when the session reports no Wi-Fi, otherwise true.
            return Task.Run(async () =>
            {
                if (!session.IsWifiConnected)
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false);

                    return false;
                }
                return true;
            });
        }
    }
}
