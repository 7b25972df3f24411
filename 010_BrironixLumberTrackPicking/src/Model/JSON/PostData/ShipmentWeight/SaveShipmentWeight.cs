/*
 * RootWeightPostData sends {"Shipments":{"Shipment":[...]}} with a shpnum and actualldweight per
 * shipment. RootSaveWeight reads back ApiMessages of procMsg/procNum pairs with the transaction
 * reference and number.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentWeight
{
    public class ApiMessages
    {
        public List<Message> Messages { get; set; }
    }

    public class Message
    {
        public string procMsg { get; set; }
        public string procNum { get; set; }
    }

    public class RootSaveWeight : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }

    public class RootWeightPostData
    {
        public Shipments Shipments { get; set; }
    }

    public class Shipment
    {
        /// <summary>
        /// Both values are doubles, so a weight such as 41250.5 is posted with its fraction.
        /// </summary>
        public double shpnum { get; set; }
        public double actualldweight { get; set; }
    }

    public class Shipments
    {
        public List<Shipment> Shipment { get; set; }
    }
}
