/*
 * Weight payload for shipments: a root adding a Shipments list to ResultBase, where each Shipment
 * holds its number, actual load weight and unit, plus record ids.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentWeight
{
    public class RootShipmentWeight : ResultBase
    {
        public Shipments Shipments { get; set; }
    }

    public class Shipment
    {
        /// <summary>
        /// The keys here are lower-case shpnum and actualldweight, unlike shpNum and actualLdWeight
        /// in the header Shipment.
        /// </summary>
        public double shpnum { get; set; }
        public double actualldweight { get; set; }
        public string weightUnit { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }

    public class Shipments
    {
        public List<Shipment> Shipment { get; set; }
    }
}
