/*
 * Reply that holds the ShipmentOrders collection of bindable order rows, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootShipmentOrder : ResultBase
    {
        public ShipmentOrders ShipmentOrders { get; set; }
    }
}
