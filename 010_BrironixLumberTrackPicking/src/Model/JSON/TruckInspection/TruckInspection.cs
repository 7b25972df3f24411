/*
 * Holds one truck inspection row: the shipment and order fields that ShipmentOrder also has, plus
 * loc and the inspection answers. Every ti field is typed object, so it accepts null, text or
 * numbers alike, and callers must check the runtime type before reading it.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TruckInspection
{
    public class TruckInspection
    {
        public double shpnum { get; set; }
        public double ordnum { get; set; }
        public string vendor { get; set; }
        public string custpo { get; set; }
        public string custname { get; set; }
        public string loc { get; set; }
        public object tiOutsideWallPanels { get; set; }
        public object tiInsideWallPanels { get; set; }
        public object tiInsideFloor { get; set; }
        public object tiSlidingAxels { get; set; }
        public object tiDryRunWithForklift { get; set; }
        public object tiLoadable { get; set; }
        public object tiTrailerYear { get; set; }
        public object tiComments { get; set; }


    }
}
