/*
 * Pairs a shipment number with one item number within that shipment.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class MobilePickingItem
    {
        public int shpNum { get; set; }
        public int shpItem { get; set; }
    }
}
