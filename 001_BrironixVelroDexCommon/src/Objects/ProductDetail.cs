/*
 * Converts between a flat StockProduct and a nested ProductDetail, in both directions. Each
 * direction first round-trips the source through Json.NET, which copies every property with the
 * same name and a compatible type. It then maps the rest by hand: branch and company stock
 * snapshots, eight pricing items with their scopes, default pricing and bin locations. Because the
 * two conversion methods mirror each other, a field added to one side usually needs a matching
 * line in the other for the round trip to keep it. The two private helpers turn comma-separated
 * tally lengths into decimals and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Newtonsoft.Json;

namespace Brironix.VelroDex.Common.Objects
{

	public class ProductDetail
	{
		/// <summary>
		/// Splits on commas and parses each piece with Decimal.Parse under the current culture. A
		/// null or empty string gives an empty list, and one bad piece gives an empty list for the
		/// whole input. For example, "2.4,3.6" gives [2.4, 3.6], while "2.4,x" gives [].
		/// </summary>
		static List<decimal> ParseTallyLengths(string tallyLengths)
		{
			if(string.IsNullOrEmpty(tallyLengths))
			{
				return new List<decimal>();
			}

			try
			{
				return tallyLengths.Split(',')
					.Select(item => Decimal.Parse(item.ToString()))
					.ToList();
			}
			catch (System.FormatException)
			{
				return new List<decimal>();
			}
		}

		/// <summary>
		/// Reverse of the overload above: it joins each decimal's ToString with commas, so [2.4,
		/// 3.6] gives "2.4,3.6" and an empty list gives "". Decimal keeps its scale, so 2.40 comes
		/// out as "2.40".
		/// </summary>
		static string ParseTallyLengths(List<decimal> tallyLengths)
		{
			var temp = tallyLengths.Select(s => s.ToString());
			return String.Join(",", temp);
		}

		public int ProductID { get; set; }
		public int BranchID { get; set; }
		public int DefaultSupplier { get; set; }
		public string ProductCode { get; set; }
		public int HowSourced { get; set; }
		public string StockClass { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Initialised so that a new instance has a pricing object; NewFromStockProduct replaces it
		/// with a freshly built one anyway.
		/// </summary>
		public PricingDetail Pricing { get; set; } = new PricingDetail();
		/// <summary>
		/// These have no initialiser, so they stay null unless the JSON copy or NewFromStockProduct
		/// fills them. ToStockProducts reads both without a null check, so they must be set before
		/// it is called.
		/// </summary>
		public StockDetail<double> BranchStock { get; set; }
		public StockDetail<double> CompanyStock { get; set; }
		public BinLocations Bins { get; set; } = new BinLocations();
		public DefaultPricing DefaultPrice { get; set; } = new DefaultPricing();
		public bool StockControlByLength { get; set; }
		public bool Special { get; set; }
		public int ProductSubtype { get; set; }
		/// <summary>
		/// Starts empty rather than null, so callers can enumerate it on a new instance.
		/// </summary>
		public List<decimal> TallyLengths { get; set; } = new List<decimal>();
		public bool IsParentProduct { get; set; }
		public List<StockByLengthDetail> StockByLength { get; set; } = new List<StockByLengthDetail>();
		public ProductSummary GetSummary { get; set; } = new ProductSummary();

		/// <summary>
		/// Public parameterless constructor that Json.NET uses to create the instance during the
		/// JSON copy in NewFromStockProduct.
		/// </summary>
		public ProductDetail() { }

		/// <summary>
		/// Builda a new ProductDetail object from a StockProduct object.
		/// </summary>
		public static ProductDetail NewFromStockProduct(StockProduct stockProduct)
		{
			// Let the serializer copy the fields that match, then map the rest
			var productDetail = JsonConvert.DeserializeObject<ProductDetail>(JsonConvert.SerializeObject(stockProduct));

			// StockProduct holds branch stock as decimal Stock* fields; each one is cast to double
			// for the StockDetail<double> snapshot. Arguments are positional and follow the
			// StockDetail constructor order.
			productDetail.BranchStock = new StockDetail<double>(stockProduct.StockPerCode, (double)stockProduct.StockActual, (double)stockProduct.StockAvailable, (double)stockProduct.StockOnOrder, (double)stockProduct.StockDue, (double)stockProduct.StockAllocated, (double)stockProduct.StockReserved, (double)stockProduct.StockSuspense, (double)stockProduct.StockThirdParty, (double)stockProduct.StockAwaitingProcess);

			// Pricing is rebuilt from scratch, so whatever the JSON copy put there is discarded.
			// Each of the eight items then takes its Name, Price, PerCode and LastUpdate from the
			// matching flat fields.
			productDetail.Pricing = new PricingDetail();
			productDetail.Pricing.StandardBuy = new PricingItem();
			productDetail.Pricing.StandardBuy.Name = stockProduct.StandardBuyName;
			productDetail.Pricing.StandardBuy.Price = stockProduct.StandardBuy;
			productDetail.Pricing.StandardBuy.PerCode = stockProduct.StandardBuyPerCode;
			productDetail.Pricing.StandardBuy.LastUpdate = stockProduct.StandardBuyDateTime;

			productDetail.Pricing.AverageCost = new PricingItem();
			productDetail.Pricing.AverageCost.Name = stockProduct.AverageCostName;
			productDetail.Pricing.AverageCost.Price = stockProduct.AverageCost;
			productDetail.Pricing.AverageCost.PerCode = stockProduct.AverageCostPerCode;
			productDetail.Pricing.AverageCost.LastUpdate = stockProduct.AverageCostDateTime;

			productDetail.Pricing.AverageCostWithAdd = new PricingItem();
			productDetail.Pricing.AverageCostWithAdd.Name = stockProduct.AverageCostWithAddName;
			productDetail.Pricing.AverageCostWithAdd.Price = stockProduct.AverageCostWithAdd;
			productDetail.Pricing.AverageCostWithAdd.LastUpdate = stockProduct.AverageCostWithAddDateTime;
			productDetail.Pricing.AverageCostWithAdd.PerCode = stockProduct.AverageCostWithAddPercode;

			productDetail.Pricing.LastCost = new PricingItem();
			productDetail.Pricing.LastCost.Name = stockProduct.LastCostName;
			productDetail.Pricing.LastCost.Price = stockProduct.LastCost;
			productDetail.Pricing.LastCost.PerCode = stockProduct.LastCostPerCode;
			productDetail.Pricing.LastCost.LastUpdate = stockProduct.LastCostDateTime;

			productDetail.Pricing.LastCostWithAdd = new PricingItem();
			productDetail.Pricing.LastCostWithAdd.Name = stockProduct.LastCostWithAddName;
			productDetail.Pricing.LastCostWithAdd.Price = stockProduct.LastCostWithAdd;
			productDetail.Pricing.LastCostWithAdd.PerCode = stockProduct.LastCostWithAddPercode;
			productDetail.Pricing.LastCostWithAdd.LastUpdate = stockProduct.LastCostWithAddDateTime;

			productDetail.Pricing.StandardSell = new PricingItem();
			productDetail.Pricing.StandardSell.Name = stockProduct.StandardSellName;
			productDetail.Pricing.StandardSell.Price = stockProduct.StandardSell;
			productDetail.Pricing.StandardSell.PerCode = stockProduct.StandardSellPerCode;
			productDetail.Pricing.StandardSell.LastUpdate = stockProduct.StandardSellDateTime;


			productDetail.Pricing.InternalCost = new PricingItem();
			productDetail.Pricing.InternalCost.Name = stockProduct.InternalCostName;
			productDetail.Pricing.InternalCost.Price = stockProduct.InternalCost;
			productDetail.Pricing.InternalCost.PerCode = stockProduct.InternalCostPerCode;
			productDetail.Pricing.InternalCost.LastUpdate = stockProduct.InternalCostDateTime;

			productDetail.Pricing.CommissionCost = new PricingItem();
			productDetail.Pricing.CommissionCost.Name = stockProduct.CommissionCostName;
			// The source fields for commission cost are spelled Comission on StockProduct, unlike
			// the CommissionCostName and CommissionCostScope fields.
			productDetail.Pricing.CommissionCost.Price = stockProduct.ComissionCost;
			productDetail.Pricing.CommissionCost.PerCode = stockProduct.ComissionCostPerCode;
			productDetail.Pricing.CommissionCost.LastUpdate = stockProduct.ComissionCostDateTime;

			// A zero price is treated as "not set" and passed on as null. For example, 0 becomes
			// null while 12.50 stays 12.50. The VAT-inclusive price below follows the same rule.
			var markingUnitSellPrice = stockProduct.PriceMarkingUnitSellPrice == decimal.Zero ?
				(decimal?) null : stockProduct.PriceMarkingUnitSellPrice;

			var vatInclusiveUnitSellPrice = stockProduct.VatInclusiveUnitSellPrice == decimal.Zero ?
				(decimal?) null : stockProduct.VatInclusiveUnitSellPrice;

			// Positional order is unit sell price, price-marking price, unit sell per code,
			// VAT-inclusive price, then price-marking per code.
			productDetail.DefaultPrice = new DefaultPricing(
				stockProduct.UnitSellPrice, 
				markingUnitSellPrice,
				stockProduct.UnitSellPerCode,
				vatInclusiveUnitSellPrice,
				stockProduct.PriceMarkingUnitSellPerCode);

			// Built from the BinLocation string; ToStockProducts writes it back with
			// Bins.ToString().
			productDetail.Bins = new BinLocations(stockProduct.BinLocation);

			// This runs after the StandardSell item was filled from the StandardSell* fields, so
			// its Price and PerCode end up as UnitSellPrice and UnitSellPerCode. ToStockProducts
			// writes StandardSell back to both sets of fields, which keeps them equal after a
			// round trip.
			productDetail.Pricing.StandardSell.Name = stockProduct.StandardSellName;
			productDetail.Pricing.StandardSell.Price = stockProduct.UnitSellPrice;
			productDetail.Pricing.StandardSell.PerCode = stockProduct.UnitSellPerCode;
			// Integer scopes are cast straight to the Scope enum. C# does not check the value, so
			// an undefined number is kept as-is.
			productDetail.Pricing.StandardBuy.Scope = (Scope)stockProduct.StandardBuyScope;
			productDetail.Pricing.AverageCost.Scope = (Scope)stockProduct.AverageCostScope;
			productDetail.Pricing.AverageCostWithAdd.Scope = (Scope)stockProduct.AverageCostWithAddScope;
			productDetail.Pricing.LastCost.Scope = (Scope)stockProduct.LastCostScope;
			productDetail.Pricing.LastCostWithAdd.Scope = (Scope)stockProduct.LastCostWithAddScope;
			productDetail.Pricing.StandardSell.Scope = (Scope)stockProduct.StandardSellScope;
			productDetail.Pricing.InternalCost.Scope = (Scope)stockProduct.InternalCostScope;
			productDetail.Pricing.CommissionCost.Scope=(Scope)stockProduct.CommissionCostScope;
			// Company-wide stock is mapped like branch stock, but from the CompanyStock* fields.
			productDetail.CompanyStock = new StockDetail<double>(stockProduct.CompanyStockStockPerCode, (double)stockProduct.CompanyStockActual, (double)stockProduct.CompanyStockAvailable, (double)stockProduct.CompanyStockOnOrder, (double)stockProduct.CompanyStockDue, (double)stockProduct.CompanyStockAllocated, (double)stockProduct.CompanyStockReserved, (double)stockProduct.CompanyStockSuspense, (double)stockProduct.CompanyStockThirdParty, (double)stockProduct.CompanyStockAwaitingProcess);


			return productDetail;
		}

		/// <summary>
		/// Serializes the current Product Detail object, and deserializes it to a StockProduct object.
		/// </summary>
		public StockProduct ToStockProducts()
		{
			var stockProduct = new StockProduct();
			// The fresh StockProduct created on the line above is replaced by this result;
			// everything after this point overwrites fields on the deserialised copy.
			stockProduct = JsonConvert.DeserializeObject<StockProduct>(JsonConvert.SerializeObject(this)); //Let the serializer handle the fields that look exactly alike

			// Converting double to decimal throws OverflowException for NaN, infinity or values
			// outside decimal's range, so the stock snapshots must hold finite, in-range figures.
			stockProduct.StockPerCode = this.BranchStock.PerCode;
			stockProduct.StockActual = (decimal) this.BranchStock.Actual;
			stockProduct.StockAvailable = (decimal) this.BranchStock.Available;
			stockProduct.StockOnOrder = (decimal) this.BranchStock.OnOrder;
			stockProduct.StockDue = (decimal) this.BranchStock.Due;
			stockProduct.StockAllocated = (decimal) this.BranchStock.Allocated;
			stockProduct.StockReserved = (decimal) this.BranchStock.Reserved;
			stockProduct.StockSuspense = (decimal) this.BranchStock.Suspense;
			stockProduct.StockThirdParty = (decimal) this.BranchStock.ThirdParty;
			stockProduct.StockAwaitingProcess = (decimal) this.BranchStock.AwaitingProcessing;

			// For most items a null LastUpdate keeps the date that the JSON copy produced.
			// AverageCostWithAdd and LastCostWithAdd are assigned LastUpdate directly, without
			// that fallback.
			stockProduct.StandardBuy = this.Pricing.StandardBuy.Price;
			stockProduct.StandardBuyPerCode = this.Pricing.StandardBuy.PerCode;
			stockProduct.StandardBuyDateTime = this.Pricing.StandardBuy.LastUpdate ?? stockProduct.StandardBuyDateTime;
			stockProduct.AverageCost = this.Pricing.AverageCost.Price;
			stockProduct.AverageCostPerCode = this.Pricing.AverageCost.PerCode;
			stockProduct.AverageCostDateTime = this.Pricing.AverageCost.LastUpdate ?? stockProduct.AverageCostDateTime;
			stockProduct.AverageCostWithAdd = this.Pricing.AverageCostWithAdd.Price;
			stockProduct.AverageCostWithAddPercode = this.Pricing.AverageCostWithAdd.PerCode;
			stockProduct.AverageCostWithAddDateTime = this.Pricing.AverageCostWithAdd.LastUpdate;
			stockProduct.LastCost = this.Pricing.LastCost.Price;
			stockProduct.LastCostPerCode = this.Pricing.LastCost.PerCode;
			stockProduct.LastCostDateTime = this.Pricing.LastCost.LastUpdate ?? stockProduct.LastCostDateTime;
			stockProduct.LastCostWithAdd = this.Pricing.LastCostWithAdd.Price;
			stockProduct.LastCostWithAddDateTime = this.Pricing.LastCostWithAdd.LastUpdate;
			stockProduct.LastCostWithAddPercode = this.Pricing.LastCostWithAdd.PerCode;
			stockProduct.StandardSell = this.Pricing.StandardSell.Price;
			stockProduct.StandardSellPerCode = this.Pricing.StandardSell.PerCode;
			stockProduct.StandardSellDateTime = this.Pricing.StandardSell.LastUpdate ?? stockProduct.StandardSellDateTime;
			stockProduct.InternalCost = this.Pricing.InternalCost.Price;
			stockProduct.InternalCostPerCode = this.Pricing.InternalCost.PerCode;
			stockProduct.InternalCostDateTime = this.Pricing.InternalCost.LastUpdate ?? stockProduct.InternalCostDateTime;
			stockProduct.ComissionCost = this.Pricing.CommissionCost.Price;
			stockProduct.ComissionCostPerCode = this.Pricing.CommissionCost.PerCode;
			stockProduct.ComissionCostDateTime = this.Pricing.CommissionCost.LastUpdate ?? stockProduct.ComissionCostDateTime;
			// BinCount is derived from the parsed bins rather than copied, so it always matches
			// the BinLocation written at the end.
			stockProduct.BinCount = this.Bins.Count;

			// The unit sell fields mirror StandardSell, the counterpart of the override in
			// NewFromStockProduct.
			stockProduct.UnitSellPrice = this.Pricing.StandardSell.Price;
			stockProduct.UnitSellPerCode = this.Pricing.StandardSell.PerCode;
			// Enum scopes go back to their integer values, the reverse of the casts in
			// NewFromStockProduct.
			stockProduct.StandardBuyScope = (int)this.Pricing.StandardBuy.Scope;
			stockProduct.AverageCostScope = (int)this.Pricing.AverageCost.Scope;
			stockProduct.AverageCostWithAddScope = (int)this.Pricing.AverageCostWithAdd.Scope;
			stockProduct.LastCostScope = (int)this.Pricing.LastCost.Scope;
			stockProduct.LastCostWithAddScope = (int)this.Pricing.LastCostWithAdd.Scope;
			stockProduct.StandardSellScope = (int)this.Pricing.StandardSell.Scope;
			stockProduct.InternalCostScope = (int)this.Pricing.InternalCost.Scope;
			stockProduct.CommissionCostScope = (int)this.Pricing.CommissionCost.Scope;
			stockProduct.StandardBuyName = this.Pricing.StandardBuy.Name;
			stockProduct.AverageCostName = this.Pricing.AverageCost.Name;
			stockProduct.AverageCostWithAddName = this.Pricing.AverageCostWithAdd.Name;
			stockProduct.LastCostName = this.Pricing.LastCost.Name;
			stockProduct.LastCostWithAddName = this.Pricing.LastCostWithAdd.Name;
			stockProduct.StandardSellName = this.Pricing.StandardSell.Name;
			stockProduct.InternalCostName = this.Pricing.InternalCost.Name;
			stockProduct.CommissionCostName = this.Pricing.CommissionCost.Name;

			stockProduct.CompanyStockActual = (decimal)this.CompanyStock.Actual;
			stockProduct.CompanyStockAvailable = (decimal) this.CompanyStock.Available;
			stockProduct.CompanyStockOnOrder = (decimal) this.CompanyStock.OnOrder;
			stockProduct.CompanyStockDue = (decimal) this.CompanyStock.Due;
			stockProduct.CompanyStockAllocated = (decimal) this.CompanyStock.Allocated;
			stockProduct.CompanyStockReserved = (decimal) this.CompanyStock.Reserved;
			stockProduct.CompanyStockSuspense = (decimal) this.CompanyStock.Suspense;
			stockProduct.CompanyStockThirdParty = (decimal) this.CompanyStock.ThirdParty;
			stockProduct.CompanyStockAwaitingProcess = (decimal) this.CompanyStock.AwaitingProcessing;
			stockProduct.CompanyStockStockPerCode = this.CompanyStock.PerCode;
			// Counterpart to the BinLocations constructor call in NewFromStockProduct.
			stockProduct.BinLocation = this.Bins.ToString();

			return stockProduct;
		}

		/// <summary>
		/// Casts the stored integer without validation, so an unknown subtype number comes back as
		/// an undefined ProductSubType value.
		/// </summary>
		public ProductSubType GetProductSubType()
		{
			return (ProductSubType)ProductSubtype;
		}
	}

}
