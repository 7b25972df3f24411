/*
 * Holds the data the picking screens read and send: order headers and lines, their barcodes and
 * packs, who started picking, and the finished pick with its line details. The classes are plain
 * property bags with no storage attributes. OrderLine alone has logic, a copy constructor that
 * copies each public property by reflection. Quantities are decimals, with tally text kept in
 * separate string fields.
 */
using System;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A sales order or transfer header as the picking screens show it.
    /// </summary>
    public class OrderHeader
    {
        /// <summary>
        /// OrderID and OrderNumber are separate values; the lines, barcodes and packs below refer
        /// to their order by OrderID.
        /// </summary>
        public int OrderID { get; set; }
        public int OrderNumber { get; set; }
        public int? InvoiceNumber { get; set; }
        public string OrderStatus { get; set; }
        public string OrderSubstatus { get; set; }
        public int JourneyId { get; set; }
        public string CustomerRef { get; set; }
        public string JobRef { get; set; }
        public DateTime DateTimeCreated { get; set; }
        /// <summary>
        /// These dates are non-nullable, so any that were never set hold DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DateRequired { get; set; }
        public DateTime DateTimePickStarted { get; set; }
        public decimal TotalSellPrice { get; set; }
        public decimal TotalVat { get; set; }
        public decimal TotalAmount { get; set; }
        public int NoOfLines { get; set; }
        public string SalesRepName { get; set; }
        public int BranchID { get; set; }
        public string BranchName { get; set; }
        /// <summary>
        /// Unlike MobileJourneyLine, which stores a byte, this holds the SaleType enum itself.
        /// </summary>
        public SaleType SaleType { get; set; }
        public int CustomerID { get; set; }
        public string CustomerCode { get; set; }
        public string Name { get; set; }
        public int ToBranchID { get; set; }
        public string ToBranchName { get; set; }
        public string ToBranchCode { get; set; }
        public string DocType { get; set; }
    }

    public class OrderLine
    {
        public OrderLine() { }

        /// <summary>
        /// A copy of another line's values (such as a line the REST service sent).
        /// </summary>
        public OrderLine(OrderLine line)
        {
            // Reflection visits every public instance property, so a property added later is
            // copied with no change here. Values are copied as they are, and since every current
            // property is a value type or a string, the copy shares no mutable state with its
            // source. A null line throws from GetValue, and a property without a setter would
            // throw from SetValue.
            foreach (var property in typeof(OrderLine).GetProperties())
                property.SetValue(this, property.GetValue(line));
        }

        public int OrderID { get; set; }
        public int OrderLineID { get; set; }
        public int LineNumber { get; set; }
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public string BinLocation { get; set; }
        public string PickingZone { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Quantity is the decimal amount, while QuantityTally and TallyLengths hold text forms
        /// alongside it.
        /// </summary>
        public string QuantityTally { get; set; }
        public string TallyLengths { get; set; }
        public int InputPerID { get; set; }
        public string InputPerCode { get; set; }
        public string StockPerCode { get; set; }
        public decimal StockActual { get; set; }
        public bool StockControlByLength { get; set; }
        public int ProductType { get; set; }
        public int ProductSubType { get; set; }
        public int LineStatus { get; set; }
        public int PackSellingOptions { get; set; }
        public int BranchID { get; set; }
    }

    public class OrderLineBarCode
    {
        public int OrderID { get; set; }
        public int OrderLineID { get; set; }
        public int ProductID { get; set; }
        public string BarCode { get; set; }
    }

    public class OrderPickingHistory
    {
        public int OrderId { get; set; }
        public string PickingZone { get; set; }
        public bool PickingStarted { get; set; }
        public DateTime DateTimePickingStarted { get; set; }
        public int PickingStartedById { get; set; }
        public string PickingStartedByUserName { get; set; }
        public string PickingStartedByName { get; set; }
    }

    public class ProductPack
    {
        public int OrderId { get; set; }
        public int PackId { get; set; }
        public int ProductId { get; set; }
        public int BranchId { get; set; }
        public string BinLocation { get; set; }
        public string PackRef { get; set; }
        public int PackStatus { get; set; }
        public decimal Quantity { get; set; }
        public string QuantityPerCode { get; set; }
        public string QuantityTally { get; set; }
    }

    /// <summary>
    /// The order a user finished picking, sent with its picked lines.
    /// </summary>
    public class PickingDetail
    {
        /// <summary>
        /// Carries the order, branch and user once per pick; the per-line results go in
        /// PickingLineDetail records that name the same OrderId.
        /// </summary>
        public int OrderId { get; set; }
        public int BranchID { get; set; }
        public int UserId { get; set; }
        public string PickingZone { get; set; }
        public DateTime PickingStartedTimestamp { get; set; }
        public bool AllowBackOrder { get; set; }
    }

    public class PickingLineDetail
    {
        public int OrderId { get; set; }
        public int OrderLineId { get; set; }
        public int ProductId { get; set; }
        public int InputPerId { get; set; }
        public decimal QuantityPicked { get; set; }
        public string QuantityTallyPicked { get; set; }
        /// <summary>
        /// Holds the pack IDs taken for this line; nothing gives it a default, so it starts null.
        /// </summary>
        public int[] PickedPackIds { get; set; }
        public bool Substitution { get; set; }
        public bool CutToLength { get; set; }
        public string SpecialInstructions { get; set; }
        public string BackOrderSpecialInstructions { get; set; }
    }
}
