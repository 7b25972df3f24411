/*
 * Response shape for sales-order headers: RootOrderHeader holds SalesOrders, whose OrderHeader
 * list holds one wide record per order, plus a typed errors list, and constructors pre-create both
 * lists. OrderHeader's members fall into four groups by type: numbers as double defaulting to 0,
 * flags as bool defaulting to false, several values as object defaulting to null, and text as
 * string initialized to string.Empty so a property missing from the JSON reads as empty rather
 * than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.SalesOrderHeader
{
    /// <summary>
    /// Shares its shape with the Error classes of sibling namespaces but is a distinct type; a file
    /// importing two of those namespaces must qualify Error to avoid an ambiguous reference.
    /// </summary>
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    /// <summary>
    /// Same simple name as OrderHeader in PostData and SalesOrdersShipmentHeader, yet a separate
    /// and much wider type; they are unrelated, so one cannot be assigned to another.
    /// </summary>
    public class OrderHeader
    {
        /// <summary>
        /// Held as double: whole values up to 2^53 stay exact, and converting to int needs an
        /// explicit cast that truncates any fraction, e.g. 1234.0 becomes 1234.
        /// </summary>
        public double ordNum { get; set; }
        /// <summary>
        /// Typed object, so it receives whatever Json.NET produces for the token: null when absent
        /// or null, otherwise a string or number, and under default date parsing an ISO-style date
        /// string arrives as a boxed DateTime.
        /// </summary>
        public object ordDate { get; set; }
        public object complDate { get; set; }
        /// <summary>
        /// Amounts use double, so sums of decimal fractions carry binary rounding, e.g. 0.1 + 0.2
        /// gives 0.30000000000000004.
        /// </summary>
        public double totalAmt { get; set; }
        public double termsDisc { get; set; }
        public double extension { get; set; }
        public double routeOption { get; set; }
        public double conRevision { get; set; }
        /// <summary>
        /// Flags default to false, so a missing property and an explicit false cannot be told apart
        /// after deserialization.
        /// </summary>
        public bool container { get; set; }
        public bool conPrinted { get; set; }
        public bool relToLocn { get; set; }
        public object estShipDate { get; set; }
        public double containerCount { get; set; }
        public double distance { get; set; }
        public bool boxCar { get; set; }
        public double weightQuantity { get; set; }
        public double productExt { get; set; }
        public double tbkFrt { get; set; }
        public bool lumpSum { get; set; }
        public double lumpSumAmt { get; set; }
        public double tbkBookNum { get; set; }
        /// <summary>
        /// The taxExempt, taxableAmt, taxAmount, taxCode and taxNumber series are five separate
        /// numbered properties each rather than arrays, so code covering all five must name each
        /// one.
        /// </summary>
        public bool taxExempt1 { get; set; }
        public bool taxExempt2 { get; set; }
        public bool taxExempt3 { get; set; }
        public bool taxExempt4 { get; set; }
        public bool taxExempt5 { get; set; }
        public double taxableAmt1 { get; set; }
        public double taxableAmt2 { get; set; }
        public double taxableAmt3 { get; set; }
        public double taxableAmt4 { get; set; }
        public double taxableAmt5 { get; set; }
        public double taxAmount1 { get; set; }
        public double taxAmount2 { get; set; }
        public double taxAmount3 { get; set; }
        public double taxAmount4 { get; set; }
        public double taxAmount5 { get; set; }
        /// <summary>
        /// Another object-typed value; reading it needs a type check, since it may be null, a
        /// string or a DateTime depending on the response and serializer settings.
        /// </summary>
        public object lastShipDate { get; set; }
        public bool vinApproved { get; set; }
        public bool contractFixed { get; set; }
        public bool contractOvership { get; set; }
        public bool hasLinkedPO { get; set; }
        public object openDate { get; set; }
        public object closeDate { get; set; }
        public object sailDate { get; set; }
        public object arrDate { get; set; }
        public double tbkFuelSurcharge { get; set; }
        public bool subjectToUSDuty { get; set; }
        public bool priceIncludesUSDuty { get; set; }
        public bool linedUp { get; set; }
        public bool quickTransfer { get; set; }
        public bool tibGoodsReturning { get; set; }
        public double bolOriginals { get; set; }
        public bool priceOnDel { get; set; }
        /// <summary>
        /// A missing numeric property leaves 0, which is indistinguishable from a real 0 in the
        /// response.
        /// </summary>
        public double parentOrdNum { get; set; }
        public double creditAuthNumber { get; set; }
        public double udfFieldsKey { get; set; }
        public object custRequiredDate { get; set; }
        public double lcrKey { get; set; }
        public double inqNum { get; set; }
        public double futuresOrderNumber { get; set; }
        public double dplNum { get; set; }
        public bool tarped { get; set; }
        public double attributesKey { get; set; }
        public double routeNum { get; set; }
        /// <summary>
        /// The udfDecimal and udfInteger series are all typed double, so udfInteger values accept
        /// fractional input as well and need a cast to be used as int.
        /// </summary>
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
        /// <summary>
        /// Like every bool and double member in this class, these have no null handling, so a JSON
        /// null for them makes Json.NET raise a conversion error instead of leaving the default.
        /// </summary>
        public bool udfLogical01 { get; set; }
        public bool udfLogical02 { get; set; }
        public bool udfLogical03 { get; set; }
        public bool udfLogical04 { get; set; }
        public bool udfLogical05 { get; set; }
        /// <summary>
        /// udfDate01 to 10 are object, unlike string members such as dueDate, relDate and podDate
        /// further down, so they start null rather than empty.
        /// </summary>
        public object udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
        /// <summary>
        /// udfDecimal06 to 10 continue the series declared above; declaration order does not affect
        /// how JSON properties are matched when reading.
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
        /// <summary>
        /// Object-typed, so null until the response supplies a value.
        /// </summary>
        public object BTBReadyDate { get; set; }
        public object BTBShipmentDate { get; set; }
        /// <summary>
        /// RECID and RECID_UDF are double while their HASH and HASH_UDF partners are strings
        /// declared at the end of the class; Json.NET matches by name, so the split placement does
        /// not matter when reading.
        /// </summary>
        public double RECID { get; set; }
        public double RECID_UDF { get; set; }
        /// <summary>
        /// From here on every string is initialized to string.Empty, so an omitted property reads
        /// as "" instead of null; an explicit JSON null still overwrites it with null, because
        /// default null handling assigns nulls.
        /// </summary>
        public string loc { get; set; } = string.Empty;
        /// <summary>
        /// Because of that rule, ordStatus may be "" when missing or null when sent as null, and a
        /// check against only one of them misses the other.
        /// </summary>
        public string ordStatus { get; set; } = string.Empty;
        public string cust { get; set; } = string.Empty;
        public string billTo { get; set; } = string.Empty;
        public string billToRef { get; set; } = string.Empty;
        public string billToName { get; set; } = string.Empty;
        public string billToAdd1 { get; set; } = string.Empty;
        public string billToAdd2 { get; set; } = string.Empty;
        public string billToCity { get; set; } = string.Empty;
        public string billToCtry { get; set; } = string.Empty;
        public string billToProv { get; set; } = string.Empty;
        public string billToPc { get; set; } = string.Empty;
        /// <summary>
        /// The billTo, shipTo, csg, nfy and crossDock groups are flat sibling strings, not nested
        /// objects, so they bind to a flat JSON record.
        /// </summary>
        public string shipTo { get; set; } = string.Empty;
        public string shipToName { get; set; } = string.Empty;
        public string shipToAdd1 { get; set; } = string.Empty;
        public string shipToAdd2 { get; set; } = string.Empty;
        public string shipToCity { get; set; } = string.Empty;
        public string shipToCtry { get; set; } = string.Empty;
        public string shipToProv { get; set; } = string.Empty;
        public string shipToPc { get; set; } = string.Empty;
        public string shipvia { get; set; } = string.Empty;
        public string currency { get; set; } = string.Empty;
        public string salesp { get; set; } = string.Empty;
        public string terms { get; set; } = string.Empty;
        public string contact { get; set; } = string.Empty;
        /// <summary>
        /// dueDate, relDate, contrDate, loadingDate and similar are strings, so using them as dates
        /// requires parsing the text; only the object-typed members above can carry a DateTime.
        /// </summary>
        public string dueDate { get; set; } = string.Empty;
        public string custpo { get; set; } = string.Empty;
        public string shipterms { get; set; } = string.Empty;
        public string prefCarr { get; set; } = string.Empty;
        public string geoArea { get; set; } = string.Empty;
        public string reqCat { get; set; } = string.Empty;
        public string userName { get; set; } = string.Empty;
        public string invStatus { get; set; } = string.Empty;
        public string branch { get; set; } = string.Empty;
        public string taxArea { get; set; } = string.Empty;
        public string unitType { get; set; } = string.Empty;
        public string routing { get; set; } = string.Empty;
        public string relBy { get; set; } = string.Empty;
        public string relDate { get; set; } = string.Empty;
        public string holdStatus { get; set; } = string.Empty;
        public string actRule11 { get; set; } = string.Empty;
        public string ldPortCode { get; set; } = string.Empty;
        public string agent { get; set; } = string.Empty;
        public string contrDate { get; set; } = string.Empty;
        public string disPortCode { get; set; } = string.Empty;
        public string billToAdd3 { get; set; } = string.Empty;
        public string shipToAdd3 { get; set; } = string.Empty;
        public string priceBasis { get; set; } = string.Empty;
        public string ordFunction { get; set; } = string.Empty;
        public string bookingNum { get; set; } = string.Empty;
        public string slsGrp { get; set; } = string.Empty;
        public string distUnit { get; set; } = string.Empty;
        public string noteKey { get; set; } = string.Empty;
        public string docKey { get; set; } = string.Empty;
        public string weightUnit { get; set; } = string.Empty;
        public string docType { get; set; } = string.Empty;
        public string vessel { get; set; } = string.Empty;
        public string voyage { get; set; } = string.Empty;
        public string transferLoc { get; set; } = string.Empty;
        public string company { get; set; } = string.Empty;
        public string creditCntlr { get; set; } = string.Empty;
        public string earliestDel { get; set; } = string.Empty;
        public string latestDel { get; set; } = string.Empty;
        public string loadingDate { get; set; } = string.Empty;
        public string rcvdVia { get; set; } = string.Empty;
        public string deliveryRest1 { get; set; } = string.Empty;
        public string deliveryRest2 { get; set; } = string.Empty;
        public string deliveryRest3 { get; set; } = string.Empty;
        public string deliveryRest4 { get; set; } = string.Empty;
        public string shipInst1 { get; set; } = string.Empty;
        public string shipInst2 { get; set; } = string.Empty;
        public string taxCode1 { get; set; } = string.Empty;
        public string taxCode2 { get; set; } = string.Empty;
        public string taxCode3 { get; set; } = string.Empty;
        public string taxCode4 { get; set; } = string.Empty;
        public string taxCode5 { get; set; } = string.Empty;
        public string taxNumber1 { get; set; } = string.Empty;
        public string taxNumber2 { get; set; } = string.Empty;
        public string taxNumber3 { get; set; } = string.Empty;
        public string taxNumber4 { get; set; } = string.Empty;
        public string taxNumber5 { get; set; } = string.Empty;
        public string custMark { get; set; } = string.Empty;
        public string mark { get; set; } = string.Empty;
        public string deck { get; set; } = string.Empty;
        public string loadTermLoc { get; set; } = string.Empty;
        public string placeDelivery { get; set; } = string.Empty;
        public string placeReceipt { get; set; } = string.Empty;
        public string unitRef { get; set; } = string.Empty;
        public string contractStart { get; set; } = string.Empty;
        public string contractEnd { get; set; } = string.Empty;
        public string ltrCreditNum { get; set; } = string.Empty;
        public string freightTerms { get; set; } = string.Empty;
        public string freightForwarder { get; set; } = string.Empty;
        public string export1 { get; set; } = string.Empty;
        public string export2 { get; set; } = string.Empty;
        public string export3 { get; set; } = string.Empty;
        public string export4 { get; set; } = string.Empty;
        public string shippingCo { get; set; } = string.Empty;
        public string billToTaxNum1 { get; set; } = string.Empty;
        public string shipToTaxNum1 { get; set; } = string.Empty;
        public string exportReason { get; set; } = string.Empty;
        public string voyagePeriod { get; set; } = string.Empty;
        public string expContractPeriod { get; set; } = string.Empty;
        public string gstPaidBy { get; set; } = string.Empty;
        public string ctryOfOrigin { get; set; } = string.Empty;
        public string lcDisPortCode { get; set; } = string.Empty;
        public string consignee { get; set; } = string.Empty;
        public string csgName { get; set; } = string.Empty;
        public string csgAddr1 { get; set; } = string.Empty;
        public string csgAddr2 { get; set; } = string.Empty;
        public string csgAddr3 { get; set; } = string.Empty;
        public string csgAddr4 { get; set; } = string.Empty;
        public string nfyName { get; set; } = string.Empty;
        public string nfyAddr1 { get; set; } = string.Empty;
        public string nfyAddr2 { get; set; } = string.Empty;
        public string nfyAddr3 { get; set; } = string.Empty;
        public string nfyAddr4 { get; set; } = string.Empty;
        public string custpo2 { get; set; } = string.Empty;
        public string priceCode { get; set; } = string.Empty;
        public string podDate { get; set; } = string.Empty;
        public string podMissing { get; set; } = string.Empty;
        public string supplyType { get; set; } = string.Empty;
        public string applyVatExempt { get; set; } = string.Empty;
        public string bolNum { get; set; } = string.Empty;
        public string fobPoint { get; set; } = string.Empty;
        public string creditAuthDate { get; set; } = string.Empty;
        public string salesCompany { get; set; } = string.Empty;
        public string altshipto { get; set; } = string.Empty;
        public string transferOwner { get; set; } = string.Empty;
        public string merchandiseType { get; set; } = string.Empty;
        public string shipToTel { get; set; } = string.Empty;
        public string shipToFax { get; set; } = string.Empty;
        public string taxEntityUseCode { get; set; } = string.Empty;
        public string creditCheckResult { get; set; } = string.Empty;
        /// <summary>
        /// nfyAddr5 and nfyAddr6 extend the nfyAddr1 to 4 series declared earlier; name-based
        /// matching makes their position irrelevant when reading.
        /// </summary>
        public string nfyAddr5 { get; set; } = string.Empty;
        public string nfyAddr6 { get; set; } = string.Empty;
        public string custName { get; set; } = string.Empty;
        public string udfTableName { get; set; } = string.Empty;
        /// <summary>
        /// udfCharacter01 to 10 and udfLongChar01 to 05 complete the udf series in string form, all
        /// defaulting to empty.
        /// </summary>
        public string udfCharacter01 { get; set; } = string.Empty;
        public string udfCharacter02 { get; set; } = string.Empty;
        public string udfCharacter03 { get; set; } = string.Empty;
        public string udfCharacter04 { get; set; } = string.Empty;
        public string udfCharacter05 { get; set; } = string.Empty;
        public string udfCharacter06 { get; set; } = string.Empty;
        public string udfCharacter07 { get; set; } = string.Empty;
        public string udfCharacter08 { get; set; } = string.Empty;
        public string udfCharacter09 { get; set; } = string.Empty;
        public string udfCharacter10 { get; set; } = string.Empty;
        public string udfLongChar01 { get; set; } = string.Empty;
        public string udfLongChar02 { get; set; } = string.Empty;
        public string udfLongChar03 { get; set; } = string.Empty;
        public string udfLongChar04 { get; set; } = string.Empty;
        public string udfLongChar05 { get; set; } = string.Empty;
        /// <summary>
        /// Names such as EDI856Status and EDI855status differ in casing; Json.NET falls back to
        /// case-insensitive matching when reading, but writes the exact C# spelling.
        /// </summary>
        public string EDI856Status { get; set; } = string.Empty;
        public string EDIorderType { get; set; } = string.Empty;
        public string departmentNumber { get; set; } = string.Empty;
        public string custReferenceType { get; set; } = string.Empty;
        public string custReferenceNumber { get; set; } = string.Empty;
        public string crossDockShipTo { get; set; } = string.Empty;
        public string crossDockStoreNum { get; set; } = string.Empty;
        public string crossDockName { get; set; } = string.Empty;
        public string crossDockAdd1 { get; set; } = string.Empty;
        public string crossDockAdd2 { get; set; } = string.Empty;
        public string crossDockAdd3 { get; set; } = string.Empty;
        public string crossDockCity { get; set; } = string.Empty;
        public string crossDockProv { get; set; } = string.Empty;
        public string crossDockPc { get; set; } = string.Empty;
        public string crossDockCtry { get; set; } = string.Empty;
        public string EDI855status { get; set; } = string.Empty;
        public string EDI870status { get; set; } = string.Empty;
        /// <summary>
        /// ExpectedShipDate is a string while estShipDate above is object, so they differ in
        /// default value and in what a date token becomes.
        /// </summary>
        public string ExpectedShipDate { get; set; } = string.Empty;
        /// <summary>
        /// HASH and HASH_UDF default to empty strings, while their RECID partners default to 0.
        /// </summary>
        public string HASH { get; set; } = string.Empty;
        public string HASH_UDF { get; set; } = string.Empty;
    }

    public class RootOrderHeader
    {
        public SalesOrders SalesOrders { get; set; }
        public List<Error> errors { get; set; }

        /// <summary>
        /// Creating SalesOrders and errors here means a response lacking either still gives empty
        /// collections, and when present Json.NET fills the existing lists rather than replacing
        /// them.
        /// </summary>
        public RootOrderHeader()
        {
            SalesOrders = new SalesOrders();
            errors = new List<Error>();
        }
    }

    public class SalesOrders
    {
        public List<OrderHeader> OrderHeader { get; set; }

        /// <summary>
        /// Pre-creating OrderHeader means a response with SalesOrders but no OrderHeader array
        /// yields zero headers, not null.
        /// </summary>
        public SalesOrders()
        {
            OrderHeader = new List<OrderHeader>();
        }
    }
}
