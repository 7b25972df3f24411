/*
 * Shapes the shipment header save request: RootSaveShpHdrPostData wraps Shipments, whose Shipment
 * list serializes as {"Shipments":{"Shipment":[...]}}. Each Shipment lists every header column,
 * from routing and export details to udf fields and the RECID/HASH pairs, and has no logic of its
 * own. Under default serializer settings unset members still go out with their defaults, so a
 * Shipment built from scratch posts zeros, false and nulls for anything not assigned. Shipment and
 * Shipments here are distinct from the same-named types in the ShipmentStatus and ShipmentWeight
 * namespaces.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr.PostData
{
    /// <summary>
    /// A null Shipments is written as a null value, not an empty object, under default settings;
    /// the list inside must be set for any shipment to be sent.
    /// </summary>
    public class RootSaveShpHdrPostData
    {
        public Shipments Shipments { get; set; }
    }

    /// <summary>
    /// Numbers default to 0, bools to false, and strings and objects to null. Those defaults are
    /// serialized like any assigned value, so every field left unassigned is posted as 0, false or
    /// null.
    /// </summary>
    public class Shipment
    {
        public string loc { get; set; }
        /// <summary>
        /// shpNum is double here and in ShipmentWeight, but int in ShipmentStatus; passing it there
        /// needs a cast, which truncates any fraction.
        /// </summary>
        public double shpNum { get; set; }
        public string shpStatus { get; set; }
        /// <summary>
        /// enterDate is a string while the other dates are object.
        /// </summary>
        public string enterDate { get; set; }
        public string shipvia { get; set; }
        public string vendor { get; set; }
        /// <summary>
        /// Object-typed dates serialize as whatever is assigned: a string verbatim, null as null,
        /// and a DateTime in ISO 8601 form under default settings.
        /// </summary>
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
        /// <summary>
        /// invoicable is a double, not a bool, so it is written as a JSON number.
        /// </summary>
        public double invoicable { get; set; }
        public string destLoc { get; set; }
        public object pickedDate { get; set; }
        public string faxNum { get; set; }
        public string geoArea { get; set; }
        public string bolNum { get; set; }
        public object bolDate { get; set; }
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
        /// borderArrivalTime is a double while terminalArrivalTime, shipTime and readyTime are
        /// strings, and each is written in its own JSON type.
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
        public double udfFieldsKey { get; set; }
        public double tareWeight { get; set; }
        public double lcrKey { get; set; }
        public double rule11Option { get; set; }
        public object terminalArrivalDate { get; set; }
        public string terminalArrivalTime { get; set; }
        public string shipTime { get; set; }
        public string transferValue { get; set; }
        public string destOwner { get; set; }
        /// <summary>
        /// LogPermitNumber starts with a capital, and under default settings that exact casing is
        /// the key written.
        /// </summary>
        public string LogPermitNumber { get; set; }
        public bool tarped { get; set; }
        public double attributesKey { get; set; }
        public string readyTime { get; set; }
        public double routeNum { get; set; }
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
        public double udfInteger01 { get; set; }
        public double udfInteger02 { get; set; }
        public double udfInteger03 { get; set; }
        public double udfInteger04 { get; set; }
        public double udfInteger05 { get; set; }
        public bool udfLogical01 { get; set; }
        public bool udfLogical02 { get; set; }
        public bool udfLogical03 { get; set; }
        public bool udfLogical04 { get; set; }
        public bool udfLogical05 { get; set; }
        /// <summary>
        /// udfDate01 is a string while udfDate02 to udfDate10 are object, so only the object-typed
        /// ones take a DateTime directly.
        /// </summary>
        public string udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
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
        /// Nullable, so DDMSInterface can be sent as null rather than false; the same holds for
        /// trailerLength, pupLength and tiTrailerYear below.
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
        public bool needFuel { get; set; }
        public string kioskStatus { get; set; }
        public bool pickingMatchMark { get; set; }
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
        /// RECID, HASH and their _UDF pair have no logic here. They are serialized like any other
        /// field, so 0 and null go out when they are not copied from a fetched record.
        /// </summary>
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }

    public class Shipments
    {
        /// <summary>
        /// A null list is written as null and an empty list as [], so the two cases reach the
        /// server differently.
        /// </summary>
        public List<Shipment> Shipment { get; set; }
    }
}
