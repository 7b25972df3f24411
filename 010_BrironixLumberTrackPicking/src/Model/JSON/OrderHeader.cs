/*
 * Carries one work-order header row as the server returns it, with its udf values merged into the
 * same object rather than kept in a separate list as RootShipment does. WorkOrders keeps these
 * rows in its OrderHeader list, which RootWorkOrder returns. Every number here, counts and keys
 * included, is typed double. Most dates are object, so they can hold null or any JSON value. The
 * udf logicals are plain bool.
 */
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class OrderHeader
    {
        public string branch { get; set; }
        public string enteredDate { get; set; }
        /// <summary>
        /// This is object rather than string like enteredDate, so it can hold null or any JSON
        /// value; check its runtime type before formatting it.
        /// </summary>
        public object requiredDate { get; set; }
        public string loc { get; set; }
        /// <summary>
        /// This is double here but int in RootShippingPostData.ordNum, so passing it on needs an
        /// explicit cast: (int)1234.0 gives 1234, and any fraction is dropped.
        /// </summary>
        public double ordNum { get; set; }
        public object completionDate { get; set; }
        public double rwoNum { get; set; }
        public string userName { get; set; }
        public string rwoVendor { get; set; }
        public string rwoCust { get; set; }
        public string rwoStatus { get; set; }
        public bool costAlloc { get; set; }
        public string docKey { get; set; }
        public string docType { get; set; }
        public double prevNum { get; set; }
        public double prdTrnNum { get; set; }
        public double weightQuantity { get; set; }
        public string weightUnit { get; set; }
        public string noteKey { get; set; }
        public string machineCenter { get; set; }
        public string shift { get; set; }
        public string plcId { get; set; }
        public string mfgRef { get; set; }
        public bool dwUpdated { get; set; }
        public string prodDate { get; set; }
        public double purNum { get; set; }
        public string workOrderNumber { get; set; }
        public object startDate { get; set; }
        /// <summary>
        /// Start and end times are double while completionTime is a string, so the two cannot be
        /// compared without parsing.
        /// </summary>
        public double startTime { get; set; }
        public object endDate { get; set; }
        public double endTime { get; set; }
        public string machineCenterType { get; set; }
        public double ordItem { get; set; }
        public object actStartDate { get; set; }
        public double actStartTime { get; set; }
        public string completionTime { get; set; }
        public double schedSequence { get; set; }
        public double udfFieldsKey { get; set; }
        public double dplNum { get; set; }
        public double rwoRunNumber { get; set; }
        public double attributesKey { get; set; }
        public double upTime { get; set; }
        public double downTime { get; set; }
        public string timeUnit { get; set; }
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
        /// Integer slots are still double here, unlike ResultUDFShipment where they are int.
        /// </summary>
        public double udfInteger01 { get; set; }
        public double udfInteger02 { get; set; }
        public double udfInteger03 { get; set; }
        public double udfInteger04 { get; set; }
        public double udfInteger05 { get; set; }
        /// <summary>
        /// A plain bool: a value absent from the JSON leaves false, so absent and false look the
        /// same here, whereas TagHeader uses bool? for these slots.
        /// </summary>
        public bool udfLogical01 { get; set; }
        public bool udfLogical02 { get; set; }
        public bool udfLogical03 { get; set; }
        public bool udfLogical04 { get; set; }
        public bool udfLogical05 { get; set; }
        public object udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
        /// <summary>
        /// The second run of decimals, 06 to 10, comes after the first five dates, so declaration
        /// order here is not numeric order.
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
        /// RECID_UDF and HASH_UDF are a separate pair from RECID and HASH, named for the merged udf
        /// values.
        /// </summary>
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }
}
