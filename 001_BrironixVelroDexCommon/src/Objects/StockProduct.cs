/*
 * One product's stock and price figures, held as flat settable properties with no logic. Stock*
 * fields hold the branch figures and CompanyStock* the company-wide ones. Each cost or price kind
 * is spread over a value, a DateTime, a name, a per-code and an int scope, for example LastCost,
 * LastCostDateTime, LastCostName, LastCostPerCode and LastCostScope. Nothing here derives one
 * figure from another, so every value is exactly what was set.
 */
using System;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A product with its branch and company stock and its prices, flat as the service sends it.
    /// </summary>
    public class StockProduct
    {
        public decimal AverageCost { get; set; }
        public DateTime AverageCostDateTime { get; set; }
        public string AverageCostName { get; set; }
        public string AverageCostPerCode { get; set; }
        public int AverageCostScope { get; set; }
        public decimal AverageCostWithAdd { get; set; }
        /// <summary>
        /// Nullable, unlike AverageCostDateTime, so a missing date stays null. A non-nullable date
        /// that is never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime? AverageCostWithAddDateTime { get; set; }
        public string AverageCostWithAddName { get; set; }
        public string AverageCostWithAddPercode { get; set; }
        public int AverageCostWithAddScope { get; set; }
        public int BinCount { get; set; }
        public string BinLocation { get; set; }
        /// <summary>
        /// The branch that the Stock* figures below belong to.
        /// </summary>
        public int BranchID { get; set; }
        public decimal ComissionCost { get; set; }
        public DateTime ComissionCostDateTime { get; set; }
        public string ComissionCostPerCode { get; set; }
        public string CommissionCostName { get; set; }
        public int CommissionCostScope { get; set; }
        /// <summary>
        /// Company-wide counterparts of the Stock* fields. Their unit is CompanyStockStockPerCode
        /// rather than StockPerCode.
        /// </summary>
        public decimal CompanyStockActual { get; set; }
        public decimal CompanyStockAllocated { get; set; }
        public decimal CompanyStockAvailable { get; set; }
        public decimal CompanyStockAwaitingProcess { get; set; }
        public decimal CompanyStockDue { get; set; }
        public decimal CompanyStockOnOrder { get; set; }
        public decimal CompanyStockReserved { get; set; }
        public string CompanyStockStockPerCode { get; set; }
        public decimal CompanyStockSuspense { get; set; }
        public decimal CompanyStockThirdParty { get; set; }
        public string Description { get; set; }
        public decimal InternalCost { get; set; }
        public DateTime InternalCostDateTime { get; set; }
        public string InternalCostName { get; set; }
        public string InternalCostPerCode { get; set; }
        public int InternalCostScope { get; set; }
        public decimal LastCost { get; set; }
        public DateTime LastCostDateTime { get; set; }
        public string LastCostName { get; set; }
        public string LastCostPerCode { get; set; }
        public int LastCostScope { get; set; }
        public decimal LastCostWithAdd { get; set; }
        /// <summary>
        /// Nullable like AverageCostWithAddDateTime, so the WithAdd cost can come without a date.
        /// </summary>
        public DateTime? LastCostWithAddDateTime { get; set; }
        public string LastCostWithAddName { get; set; }
        public string LastCostWithAddPercode { get; set; }
        public int LastCostWithAddScope { get; set; }
        public string PriceMarkingUnitSellPerCode { get; set; }
        public decimal PriceMarkingUnitSellPrice { get; set; }
        public string ProductCode { get; set; }
        public int ProductID { get; set; }
        public bool Special { get; set; }
        public decimal StandardBuy { get; set; }
        public DateTime StandardBuyDateTime { get; set; }
        public string StandardBuyName { get; set; }
        public string StandardBuyPerCode { get; set; }
        public int StandardBuyScope { get; set; }
        public decimal StandardSell { get; set; }
        public DateTime StandardSellDateTime { get; set; }
        public string StandardSellName { get; set; }
        public string StandardSellPerCode { get; set; }
        public int StandardSellScope { get; set; }
        /// <summary>
        /// Actual, Allocated, Available and the others are stored as received; Available is not
        /// computed from the other figures here.
        /// </summary>
        public decimal StockActual { get; set; }
        public decimal StockAllocated { get; set; }
        public decimal StockAvailable { get; set; }
        public decimal StockAwaitingProcess { get; set; }
        public decimal StockDue { get; set; }
        public decimal StockOnOrder { get; set; }
        public string StockPerCode { get; set; }
        public decimal StockReserved { get; set; }
        public decimal StockSuspense { get; set; }
        public decimal StockThirdParty { get; set; }
        public string UnitSellPerCode { get; set; }
        public decimal UnitSellPrice { get; set; }
        /// <summary>
        /// Stored on its own and not derived from UnitSellPrice, so the two can differ if only one
        /// is set.
        /// </summary>
        public decimal VatInclusiveUnitSellPrice { get; set; }
    }
}
