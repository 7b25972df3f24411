/*
 * Handles the user actions on a carrier orders page: tapping a shipment order, refreshing, and
 * opening a filtered search. Each action except refresh first checks Wi-Fi through the session.
 * The tap and refresh handlers turn a processing indicator on before their work and off after it.
 * The page's carrier and filter models are passed on to the search page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class CarrierMobileOrders : HHStatusBarContentPage
    {
        /// <summary>
        /// Returns false after showing an alert when the session reports no Wi-Fi, so callers skip
        /// their network work.
        /// </summary>
        protected async Task<bool> ValidateConnectivity()
        {
            if (!session.IsWifiConnected)
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
                return false;
            }

            return true;
        }

        private async void CarrierInfoList_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            await SetProcessingAsync(true);

            var validConnectivity = await ValidateConnectivity();

            if (validConnectivity)
            {
                var shipmentOrder = (ShipmentOrder)e.Item;
                // Loads scanned values for the tapped order's shipment and order number before
                // opening it in auto-picked view.
                await carrierModel.GetScannedValue(shipmentOrder.shpnum, shipmentOrder.ordnum.ToString());
                await GoToSelectedOrder((ShipmentOrder)e.Item, PickingMainModulOptions.ShpViewOptions.AutoPicked);
            }

            await SetProcessingAsync(false);
        }

        private async void RefreshIcon_OnClicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);

            await GetScannedValue();

            await SetProcessingAsync(false);
        }

        private async void SearchButton_OnClicked(object sender, EventArgs e)
        {
            try
            {
                var validConnectivity = await ValidateConnectivity();

                if (validConnectivity)
                {
                    await Navigation.PushAsync(new CarrierSearchWithFiltersPage(filterModel, carrierModel));
                }
            }
            catch (AggregateException ae)
            {
                // The connectivity alert appears only if an inner exception is a
                // PickingRemoteException; other aggregated failures show no message.
                if (ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.");
                }
            }
        }
    }
}
