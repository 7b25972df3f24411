/*
 * Groups a product's eight named price items with its selling price change history, and lists the
 * price items that are set.
 */
using System.Collections.Generic;
using Brironix.VelroDex.Common.Objects.Enumerations;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    public class PricingDetail
    {
        public PricingDetail() { }
        /// <summary>
        /// Builds a new list on each read, in fixed order from StandardBuy to CommissionCost,
        /// skipping nulls; with only StandardBuy and StandardSell set, it returns those two.
        /// Changing the returned list does not change the properties, and SellingPriceChanges is
        /// never included.
        /// </summary>
        public List<PricingItem> Items
        {
            get
            {
                // Capacity 8 matches the eight item properties.
                var allItems = new List<PricingItem>(8);
                AddNonNullItem(this.StandardBuy, allItems);
                AddNonNullItem(this.AverageCost, allItems);
                AddNonNullItem(this.AverageCostWithAdd, allItems);
                AddNonNullItem(this.LastCost, allItems);
                AddNonNullItem(this.LastCostWithAdd, allItems);
                AddNonNullItem(this.StandardSell, allItems);
                AddNonNullItem(this.InternalCost, allItems);
                AddNonNullItem(this.CommissionCost, allItems);
                return allItems;
            }
        }

        public List<PriceChange> SellingPriceChanges { get; set; }

        private void AddNonNullItem(PricingItem item, List<PricingItem> target)
        {
            if (item != null)
            {
                target.Add(item);
            }
        }

        public PricingItem StandardBuy { get; set; }
        public PricingItem AverageCost { get; set; }
        public PricingItem AverageCostWithAdd { get; set; }
        public PricingItem LastCost { get; set; }
        public PricingItem LastCostWithAdd { get; set; }
        public PricingItem StandardSell { get; set; }
        public PricingItem InternalCost { get; set; }
        public PricingItem CommissionCost { get; set; }
    }
}
