/*
 * Describes one selling-price change for a product, with the previous amount, the new amount, when
 * it takes effect and how Amount is to be read.
 */
using System;

namespace Brironix.VelroDex.Common.Objects
{
	public class SellingPriceChange
	{
		/// <summary>
		/// Numbering starts at 1, so default(ChangeType), which is 0, matches no named kind.
		/// </summary>
		public enum ChangeType
		{
			NewPrice = 1,
			Amount = 2,
			Percent = 3
		}

		public DateTime EffectiveAsOf { get; set; }
		public decimal OldAmount { get; set; }
		public decimal Amount { get; set; }
		public ChangeType ChangeKind { get; set; }
		public int ProductID { get; set; }
		public int PriceChangeID { get; set; }
	}
}
