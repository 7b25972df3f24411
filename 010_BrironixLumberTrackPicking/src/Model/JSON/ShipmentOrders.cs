/*
 * Holds the observable list of shipment orders, created empty in the constructor so callers can
 * add to it straight away.
 */
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ShipmentOrders
    {
        public ObservableCollection<ShipmentOrder> ShipmentOrder { get; set; }

        public ShipmentOrders()
        {
            ShipmentOrder = new ObservableCollection<ShipmentOrder>();
        }
    }
}
