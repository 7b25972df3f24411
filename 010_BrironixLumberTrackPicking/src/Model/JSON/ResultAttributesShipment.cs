/*
 * Holds one row of shipment attribute values. Flags such as DDMSInterface and needFuel are int
 * rather than bool, so they are tested numerically, and EDIAppointmentDate is object, so it can
 * hold null or any JSON value.
 */
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ResultAttributesShipment
    {
        #region Model
        public int udfFieldsKey { get; set; }
        public int DDMSInterface { get; set; }
        public string DDMSRunNum { get; set; }
        public string EDI856Status { get; set; }
        public object EDIAppointmentDate { get; set; }
        public string EDIAppointmentTime { get; set; }
        public string EDItimeZone { get; set; }
        public string truckName { get; set; }
        public string licensePlate { get; set; }
        /// <summary>
        /// Lengths are whole numbers with no unit field beside them in this class.
        /// </summary>
        public int trailerLength { get; set; }
        public int pupLength { get; set; }
        public int needFuel { get; set; }
        public string kioskStatus { get; set; }
        public string HASH { get; set; }
        #endregion Model
    }
}
