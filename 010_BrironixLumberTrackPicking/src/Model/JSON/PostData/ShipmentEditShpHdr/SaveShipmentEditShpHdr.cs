/*
 * Reads the shipment header save result: ApiMessages with a list of procMsg/procNum pairs, a
 * transaction reference and number, and an errors list. These types are separate from
 * ShipmentWeight's identically shaped ones.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr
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

    public class RootShipmentEditShpHdrResult
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public List<Error> errors { get; set; }
        public int TrnNum { get; set; }
    }
}
