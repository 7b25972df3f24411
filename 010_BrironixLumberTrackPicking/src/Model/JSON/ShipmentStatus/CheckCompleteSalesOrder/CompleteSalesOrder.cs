/*
 * One entry carrying completeOrders as a single string value.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder
{
    public class CompleteSalesOrder
    {
        public string completeOrders { get; set; }
    }
}
