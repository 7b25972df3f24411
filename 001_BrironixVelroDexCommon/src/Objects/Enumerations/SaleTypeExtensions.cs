/*
 * Converts SaleType values to and from strings with two switches. Name returns spaced display
 * text, but ToSaleType accepts only the unspaced member-style spelling. As a result, only
 * single-word values survive a round trip. Delivered.Name().ToSaleType() returns Delivered, but
 * CollectNow.Name() gives "Collect Now", which ToSaleType rejects.
 */
using System;

namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public static class SaleTypeExtensions
    {
        public static String Name(this SaleType saleType)
        {
            switch (saleType)
            {
                case SaleType.NotApplicable:
                    return "Not Applicable";

                case SaleType.CollectNow:
                    return "Collect Now";

                case SaleType.CollectLater:
                    return "Collect Later";

                case SaleType.Delivered:
                    return "Delivered";

                case SaleType.Direct:
                    return "Direct";

                case SaleType.Mixed:
                    return "Mixed";

                case SaleType.UPS:
                    return "UPS";

                default:
                    // SaleType members that are not listed throw NotSupportedException instead of
                    // producing a name.
                    throw new NotSupportedException();
            }
        }

        public static SaleType ToSaleType(this String saleTypeName)
        {
            // Comparison is exact and case-sensitive. Null, or any other text, reaches the default
            // case and throws.
            switch (saleTypeName)
            {
                case "NotApplicable":
                    return SaleType.NotApplicable;

                case "CollectNow":
                    return SaleType.CollectNow;

                case "CollectLater":
                    return SaleType.CollectLater;

                case "Delivered":
                    return SaleType.Delivered;

                case "Direct":
                    return SaleType.Direct;

                case "Mixed":
                    return SaleType.Mixed;

                case "UPS":
                    return SaleType.UPS;

                default:
                    throw new NotSupportedException();
            }
        }
    }
}
