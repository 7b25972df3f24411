/*
 * Holds one shipment row as the server returns it; Shipment keeps these rows in its resultShipment
 * list under RootShipment. Numbers and yes/no flags are typed int here, unlike the double used in
 * OrderHeader and TagHeader, and dates are split between string and object types. The udf values
 * and attributes for the shipment arrive separately in RootShipment rather than being merged into
 * this row.
 */
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ResultShipment
    {
        #region Model
        public string loc { get; set; }
        /// <summary>
        /// This is int here while ShipmentOrder.shpnum is double; comparing the two works through
        /// C#'s implicit int-to-double conversion, so 4521 == 4521.0 is true.
        /// </summary>
        public int shpNum { get; set; }
        public string shpStatus { get; set; }
        /// <summary>
        /// enterDate and arrDate are strings, while shipDate, pickedDate, bolDate and the other
        /// dates are object and may hold null.
        /// </summary>
        public string enterDate { get; set; }
        public string shipvia { get; set; }
        public string vendor { get; set; }
        public object shipDate { get; set; }
        public int unitCap { get; set; }
        public string unitCapUni { get; set; }
        public string unitType { get; set; }
        public string unitRef { get; set; }
        public string sealNum { get; set; }
        public string routingNotes { get; set; }
        public int routeOption { get; set; }
        public string weightUnit { get; set; }
        public string broker { get; set; }
        /// <summary>
        /// Flags such as invoicable, bolPrinted, subjectToUSDuty, quickTransfer and tarped are int,
        /// so test them numerically rather than as bool.
        /// </summary>
        public int invoicable { get; set; }
        public string destLoc { get; set; }
        public object pickedDate { get; set; }
        public string faxNum { get; set; }
        public string geoArea { get; set; }
        public string bolNum { get; set; }
        public object bolDate { get; set; }
        public int bolPrinted { get; set; }
        public string branch { get; set; }
        public object readyDate { get; set; }
        public object estArrDate { get; set; }
        public string arrDate { get; set; }
        public string distUnit { get; set; }
        /// <summary>
        /// distance and the weight fields hold whole numbers only and are read together with
        /// distUnit and weightUnit.
        /// </summary>
        public int distance { get; set; }
        public int tbkBookNum { get; set; }
        public int actualLdWeight { get; set; }
        public string actRule11 { get; set; }
        public string noteKey { get; set; }
        public int weightQuantity { get; set; }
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
        public int container { get; set; }
        public int containerCount { get; set; }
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
        /// borderArrivalTime is int while terminalArrivalTime and shipTime are strings, so each
        /// time field needs its own handling.
        /// </summary>
        public int borderArrivalTime { get; set; }
        public string carrierProNum { get; set; }
        public string cdnExportPermitNum { get; set; }
        public object ediSentDateStamp { get; set; }
        public string ediSentTimeStamp { get; set; }
        public string portOfEntry { get; set; }
        public int subjectToUSDuty { get; set; }
        public int priceIncludesUSDuty { get; set; }
        public string placeReceiptLoc { get; set; }
        public int quickTransfer { get; set; }
        public int voyNum { get; set; }
        public string gstPaidBy { get; set; }
        public int tibGoodsReturning { get; set; }
        public string ctryOfOrigin { get; set; }
        public string scac { get; set; }
        /// <summary>
        /// The same property name appears in ResultUDFShipment and ResultAttributesShipment.
        /// </summary>
        public int udfFieldsKey { get; set; }
        public int tareWeight { get; set; }
        public int lcrKey { get; set; }
        public int rule11Option { get; set; }
        public object terminalArrivalDate { get; set; }
        public string terminalArrivalTime { get; set; }
        public string shipTime { get; set; }
        public string transferValue { get; set; }
        public string destOwner { get; set; }
        public string LogPermitNumber { get; set; }
        public int tarped { get; set; }
        public int attributesKey { get; set; }
        /// <summary>
        /// RECID is int here but double in OrderHeader and TagHeader.
        /// </summary>
        public int RECID { get; set; }
        public string HASH { get; set; }
        #endregion Model
    }
}
