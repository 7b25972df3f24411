/*
 * Declares payloads for shipment status: RootGetShipmentStatus carries a Shipments list of slim
 * Shipment records, and RootShipmentStatus carries API messages plus a transaction reference and
 * number. Both roots extend ResultBase.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus
{
    public class RootGetShipmentStatus : ResultBase
    {
        public Shipments Shipments { get; set; }
    }

    public class RootShipmentStatus : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        /// <summary>
        /// TrnNum is an int here, while record ids such as RECID below are double.
        /// </summary>
        public int TrnNum { get; set; }
    }

    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class Message
    {
        /// <summary>
        /// Each message is a single text line; ApiMessages gathers them in a list that stays null
        /// until assigned.
        /// </summary>
        public string msg { get; set; }
    }

    public class ApiMessages
    {
        public List<Message> Messages { get; set; }
    }

    public class Shipment
    {
        public double shpNum { get; set; }
        public string shpStatus { get; set; }
        /// <summary>
        /// Date fields are object, so readers must check the runtime type before using them as
        /// dates.
        /// </summary>
        public object shipDate { get; set; }
        public object pickedDate { get; set; }
        public object readyDate { get; set; }
        public object arrDate { get; set; }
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
