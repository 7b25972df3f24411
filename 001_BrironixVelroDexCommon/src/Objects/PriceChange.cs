/*
 * Plain data for one price change of a product: the previous and new amounts, the kind of change,
 * the effective time and identifiers.
 */
using System;
using SQLite.Net.Attributes;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Objects
{
    public class PriceChange
    {
        public PriceChange() { }
        public DateTime EffectiveAsOf { get; set; }
        public decimal OldAmount { get; set; }
        public decimal Amount { get; set; }
        public PriceChangeType ChangeType { get; set; }

        public int ProductID { get; set; }

        public int PriceChangeID { get; set; }
    }
}
