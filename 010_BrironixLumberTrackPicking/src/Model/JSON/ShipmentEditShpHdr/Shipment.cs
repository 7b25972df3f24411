/*
 * Holds the full header record of one shipment for editing, one property per field. Types vary by
 * field: numbers that look whole, such as counts and keys, are still double; flags are bool; most
 * free text is string; and many dates are object, so their runtime type depends on whatever filled
 * them. A block of nullable fields near the end lets null stand for a value that was not supplied.
 * The class only stores values and checks nothing.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class Shipment
    {
        public string loc { get; set; }
        /// <summary>
        /// Shipment number is a double, so 1234 is stored as 1234.0 and needs a cast where an
        /// integer is expected.
        /// </summary>
        public double shpNum { get; set; }
        public string shpStatus { get; set; }
        /// <summary>
        /// enterDate and contrDate are strings, while shipDate and most other dates are object, so
        /// code reading dates has to handle both kinds.
        /// </summary>
        public string enterDate { get; set; }
        public string shipvia { get; set; }
        public string vendor { get; set; }
        public object shipDate { get; set; }
        public double unitCap { get; set; }
        public string unitCapUni { get; set; }
        public string unitType { get; set; }
        public string unitRef { get; set; }
        public string sealNum { get; set; }
        public string routingNotes { get; set; }
        public double routeOption { get; set; }
        public string weightUnit { get; set; }
        public string broker { get; set; }
        public double invoicable { get; set; }
        public string destLoc { get; set; }
        public object pickedDate { get; set; }
        public string faxNum { get; set; }
        public string geoArea { get; set; }
        public string bolNum { get; set; }
        public object bolDate { get; set; }
        /// <summary>
        /// bolPrinted is a plain bool, so an unset value reads as false and looks the same as an
        /// explicit false.
        /// </summary>
        public bool bolPrinted { get; set; }
        public string branch { get; set; }
        public object readyDate { get; set; }
        public object estArrDate { get; set; }
        public object arrDate { get; set; }
        public string distUnit { get; set; }
        public double distance { get; set; }
        public double tbkBookNum { get; set; }
        public double actualLdWeight { get; set; }
        public string actRule11 { get; set; }
        public string noteKey { get; set; }
        public double weightQuantity { get; set; }
        public string routing1 { get; set; }
        public string routing2 { get; set; }
        public string agent { get; set; }
        public string contrDate { get; set; }
        public string priceBasis { get; set; }
        public string freightTerms { get; set; }
        public string freightForwarder { get; set; }
        public string deck { get; set; }
        public string mark { get; set; }
        public string custMark { get; set; }
        /// <summary>
        /// container is a flag and containerCount a separate double; nothing in this class ties the
        /// two together.
        /// </summary>
        public bool container { get; set; }
        public double containerCount { get; set; }
        public string ltrCreditNum { get; set; }
        public object lastShipDate { get; set; }
        public string vessel { get; set; }
        public string voyage { get; set; }
        public string bookingNum { get; set; }
        public string ldPortCode { get; set; }
        public string loadTermLoc { get; set; }
        public string placeReceipt { get; set; }
        public object openDate { get; set; }
        public object closeDate { get; set; }
        public object sailDate { get; set; }
        public string disPortCode { get; set; }
        public string placeDelivery { get; set; }
        public string export1 { get; set; }
        public string export2 { get; set; }
        public string export3 { get; set; }
        public string export4 { get; set; }
        public string shippingCo { get; set; }
        public object borderArrivalDate { get; set; }
        /// <summary>
        /// borderArrivalTime is numeric, while terminalArrivalTime, shipTime, readyTime and
        /// EDIAppointmentTime are strings, so times here do not share one format.
        /// </summary>
        public double borderArrivalTime { get; set; }
        public string carrierProNum { get; set; }
        public string cdnExportPermitNum { get; set; }
        public object ediSentDateStamp { get; set; }
        public string ediSentTimeStamp { get; set; }
        public string portOfEntry { get; set; }
        public bool subjectToUSDuty { get; set; }
        public bool priceIncludesUSDuty { get; set; }
        public string placeReceiptLoc { get; set; }
        public bool quickTransfer { get; set; }
        public double voyNum { get; set; }
        public string gstPaidBy { get; set; }
        public bool tibGoodsReturning { get; set; }
        public string ctryOfOrigin { get; set; }
        public string scac { get; set; }
        /// <summary>
        /// udfFieldsKey, and later attributesKey, lcrKey and routeNum, are numeric keys held as
        /// double.
        /// </summary>
        public double udfFieldsKey { get; set; }
        public double tareWeight { get; set; }
        public double lcrKey { get; set; }
        public double rule11Option { get; set; }
        public object terminalArrivalDate { get; set; }
        public string terminalArrivalTime { get; set; }
        public string shipTime { get; set; }
        public string transferValue { get; set; }
        public string destOwner { get; set; }
        public string LogPermitNumber { get; set; }
        public bool tarped { get; set; }
        public double attributesKey { get; set; }
        public string readyTime { get; set; }
        public double routeNum { get; set; }
        /// <summary>
        /// The udf block holds a table name and ten character, ten decimal, five integer, five
        /// logical, ten date and five long-character slots.
        /// </summary>
        public string udfTableName { get; set; }
        public string udfCharacter01 { get; set; }
        public string udfCharacter02 { get; set; }
        public string udfCharacter03 { get; set; }
        public string udfCharacter04 { get; set; }
        public string udfCharacter05 { get; set; }
        public string udfCharacter06 { get; set; }
        public string udfCharacter07 { get; set; }
        public string udfCharacter08 { get; set; }
        public string udfCharacter09 { get; set; }
        public string udfCharacter10 { get; set; }
        public double udfDecimal01 { get; set; }
        public double udfDecimal02 { get; set; }
        public double udfDecimal03 { get; set; }
        public double udfDecimal04 { get; set; }
        public double udfDecimal05 { get; set; }
        /// <summary>
        /// Integer slots are typed double, so a value of 3 is held as 3.0 and needs a cast before
        /// integer use.
        /// </summary>
        public double udfInteger01 { get; set; }
        public double udfInteger02 { get; set; }
        public double udfInteger03 { get; set; }
        public double udfInteger04 { get; set; }
        public double udfInteger05 { get; set; }
        /// <summary>
        /// Logical slots are plain bool and read false until set.
        /// </summary>
        public bool udfLogical01 { get; set; }
        public bool udfLogical02 { get; set; }
        public bool udfLogical03 { get; set; }
        public bool udfLogical04 { get; set; }
        public bool udfLogical05 { get; set; }
        /// <summary>
        /// udfDate01 is a string while udfDate02 to udfDate10 are object, so the first date slot
        /// must be handled differently from the rest.
        /// </summary>
        public string udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
        /// <summary>
        /// Decimal slots 06 to 10 come after the first five date slots rather than beside decimals
        /// 01 to 05; member order here does not group them.
        /// </summary>
        public double udfDecimal06 { get; set; }
        public double udfDecimal07 { get; set; }
        public double udfDecimal08 { get; set; }
        public double udfDecimal09 { get; set; }
        public double udfDecimal10 { get; set; }
        public object udfDate06 { get; set; }
        public object udfDate07 { get; set; }
        public object udfDate08 { get; set; }
        public object udfDate09 { get; set; }
        public object udfDate10 { get; set; }
        public string udfLongChar01 { get; set; }
        public string udfLongChar02 { get; set; }
        public string udfLongChar03 { get; set; }
        public string udfLongChar04 { get; set; }
        public string udfLongChar05 { get; set; }
        /// <summary>
        /// From here on several fields are nullable, bool? or double?, so null separates a value
        /// that was not supplied from false or 0; read them with HasValue or ?? before use.
        /// </summary>
        public bool? DDMSInterface { get; set; }
        public string DDMSRunNum { get; set; }
        public string EDI856Status { get; set; }
        public object EDIAppointmentDate { get; set; }
        public string EDIAppointmentTime { get; set; }
        public string EDItimeZone { get; set; }
        public string truckName { get; set; }
        public string licensePlate { get; set; }
        public double? trailerLength { get; set; }
        public double? pupLength { get; set; }
        public bool? needFuel { get; set; }
        public string kioskStatus { get; set; }
        public bool? pickingMatchMark { get; set; }
        /// <summary>
        /// The ti fields are strings, except tiTrailerYear, which is a nullable double.
        /// </summary>
        public string tiOutsideWallPanels { get; set; }
        public string tiInsideWallPanels { get; set; }
        public string tiInsideFloor { get; set; }
        public string tiSlidingAxels { get; set; }
        public string tiDryRunWithForklift { get; set; }
        public string tiLoadable { get; set; }
        public double? tiTrailerYear { get; set; }
        public string tiComments { get; set; }
        public string shipperId { get; set; }
        /// <summary>
        /// Paired identifier fields: RECID with HASH and RECID_UDF with HASH_UDF, each a double and
        /// a string; the same four also appear on the Shipment classes in ShipmentStatus and
        /// ShipmentWeight.
        /// </summary>
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }
}
