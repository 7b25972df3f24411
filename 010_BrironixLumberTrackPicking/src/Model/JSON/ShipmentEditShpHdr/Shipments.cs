/*
 * Wraps the list of shipment header records; the list stays null until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class Shipments
    {
        public List<Shipment> Shipment { get; set; }
    }
}
