/*
 * Shapes a shipment status update as {"Shipments":{"Shipment":[...]}}: each entry gives an int
 * shpnum, a status string, four object-typed dates and six bool flags. Flags left unset are sent
 * as false under default settings.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentStatus
{
    public class RootShipment
    {
        public Shipments Shipments { get; set; }
    }

    public class Shipment
    {
        public int shpnum { get; set; }
        public string shpstatus { get; set; }
        public object pickedDate { get; set; }
        public object readyDate { get; set; }
        public object shipDate { get; set; }
        public object arrDate { get; set; }
        public bool completeOrders { get; set; }
        public bool stopPODMissing { get; set; }
        public bool stopZeroPrice { get; set; }
        public bool stopZeroCost { get; set; }
        public bool stopOtherTruckBookings { get; set; }
        public bool createUSCustomsEDI { get; set; }
    }

    public class Shipments
    {
        public List<Shipment> Shipment { get; set; }
    }
}
