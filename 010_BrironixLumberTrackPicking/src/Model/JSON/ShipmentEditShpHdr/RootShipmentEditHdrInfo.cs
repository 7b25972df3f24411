/*
 * Response wrapper for shipment header details: a Shipments block plus an untyped errors list.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class RootShipmentEditHdrInfo
    {
        public Shipments Shipments { get; set; }
        public List<object> errors { get; set; }
    }
}
