/*
 * Models the purchase order receipt lookup result: PurchaseOrderReceiptResult holds Receipts,
 * whose ReceiptHeader collection is read from {"Receipts":{"ReceiptHeader":[...]}}. Each
 * ReceiptHeader mirrors one receipt record field for field. It adds JsonIgnore'd members derived
 * from rcvStatus, rcvNum and purNum for display, and these are never written back.
 * ReceiptRowStatus wraps the status colour picked from rcvStatus. The collection is an
 * ObservableCollection, so adding or removing headers raises change notifications to anything
 * bound to it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders
{
    public class PurchaseOrderReceiptResult : ResultBase
    {
        public Receipts Receipts { get; set; }
        /// <summary>
        /// Uses the RootSaveObjects Error type, not the nested RootSaveReceiving.Error, so the two
        /// results' error lists have different element types and can't be handled as one list type.
        /// </summary>
        public List<RootSaveObjects.Error> errors { get; set; }
    }

    public class ReceiptHeader
    {
        public string loc { get; set; }
        /// <summary>
        /// Receipt and order numbers are double here but int in Receiving; casting to int drops any
        /// fraction, so 1234.0 becomes 1234 and 12.7 becomes 12.
        /// </summary>
        public double rcvNum { get; set; }
        public string rcvStatus { get; set; }
        /// <summary>
        /// Object-typed dates take whatever the JSON holds, null included; code reading them must
        /// check the runtime type before use.
        /// </summary>
        public object dateRcvd { get; set; }
        public string userName { get; set; }
        public double purNum { get; set; }
        public string vendorRef { get; set; }
        public string shipFrom { get; set; }
        public double tareWeight { get; set; }
        public string weightUnit { get; set; }
        public string vendor { get; set; }
        public string unitType { get; set; }
        public string unitRef { get; set; }
        public string carrier { get; set; }
        public string pcsUnit { get; set; }
        public double pcsBol { get; set; }
        public string volUnit { get; set; }
        public double volBol { get; set; }
        public string bol { get; set; }
        public double grossWeight { get; set; }
        public bool matchedToPo { get; set; }
        public string docKey { get; set; }
        public string docType { get; set; }
        public double rcvTrnNum { get; set; }
        public double weightQuantity { get; set; }
        public string branch { get; set; }
        public bool invoiced { get; set; }
        public string enteredDate { get; set; }
        public string receiveNumber { get; set; }
        public double supplierRating1 { get; set; }
        public double supplierRating2 { get; set; }
        public double supplierRating3 { get; set; }
        public double supplierRating4 { get; set; }
        public double supplierRating5 { get; set; }
        public double supplierRating6 { get; set; }
        public double supplierRating7 { get; set; }
        public double supplierRating8 { get; set; }
        public double supplierRating9 { get; set; }
        public double supplierRating10 { get; set; }
        public string noteKey { get; set; }
        public object estArrival { get; set; }
        public double udfFieldsKey { get; set; }
        public string ordFunction { get; set; }
        public double attributesKey { get; set; }
        public string vendorInvNum { get; set; }
        public double reconYear { get; set; }
        public double reconPeriod { get; set; }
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
        /// <summary>
        /// The udfInteger fields are declared double, like the udfDecimal ones, so they also accept
        /// fractional values.
        /// </summary>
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
        public object udfDate01 { get; set; }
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
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }

        // Read by ReceivingPage: A (assigned) and I (inbound) can be received into; C and R are done.
        [Newtonsoft.Json.JsonIgnore] public ReceiptRowStatus RowStatus => new ReceiptRowStatus { Status = rcvStatus == "C" || rcvStatus == "R" ? Brironix.LumberTrack.Common.Model.Enum.StatusColors.Completed : rcvStatus == "I" ? Brironix.LumberTrack.Common.Model.Enum.StatusColors.InProgress : Brironix.LumberTrack.Common.Model.Enum.StatusColors.Open };
        [Newtonsoft.Json.JsonIgnore] public bool IsEditable => rcvStatus == "A" || rcvStatus == "I";
        /// <summary>
        /// Formats the double with the current culture, so 1234 shows as "1234", while a fractional
        /// value would show its decimals with that culture's separator; ReceiptOrderNum does the
        /// same for purNum.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public string ReceiptNum => rcvNum.ToString();
        [Newtonsoft.Json.JsonIgnore] public string ReceiptOrderNum => purNum.ToString();
    }

    /// <summary>
    /// Holds the colour chosen by ReceiptHeader.RowStatus. A new instance is built on every read of
    /// that property, so setting Status on one has no effect on the header.
    /// </summary>
    public class ReceiptRowStatus
    {
        public Brironix.LumberTrack.Common.Model.Enum.StatusColors Status { get; set; }
    }

    public class Receipts
    {
        /// <summary>
        /// Its name gives the ReceiptHeader key inside Receipts; being an ObservableCollection,
        /// bound views see headers added or removed after load.
        /// </summary>
        public ObservableCollection<ReceiptHeader> ReceiptHeader { get; set; }
    }
}
