/*
 * Describes a stored label template and works out how many labels to print by default for a
 * product. The stored integer TemplateType is cast to the template type enum, and each
 * GetDefaultQuantity overload switches on it. It gives a fixed quantity, one label per unit of
 * stock, or one per bin.
 */
using System;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    public class LabelTemplate
    {

        [PrimaryKey]
        public int TemplateID { get; set; }
        public string Name { get; set; }

        [NotNull]
        public int TemplateType { get; set; }
        public int DefaultQuantity { get; set; }

        public Enumerations.LabelTemplateType GetLabelTemplateType() => (Enumerations.LabelTemplateType)this.TemplateType;

        public int GetDefaultQuantity(ProductDetail product)
        {
            var templateType = GetLabelTemplateType();
            switch (templateType)
            {
                case Enumerations.LabelTemplateType.SpecifiedQuantity:
                    return DefaultQuantity;

                case Enumerations.LabelTemplateType.Item:
                    // A missing product or stock counts as 0, and negative stock is clamped to 0.
                    return Math.Max((int)(product?.BranchStock?.Actual ?? 0), 0);

                case Enumerations.LabelTemplateType.Bin:
                    if (product == null) return 0;
                    // Gives at least one label even when the product has no bins; only a null
                    // product gives 0.
                    return Math.Max(product.Bins.Count, 1);
                default:
                    // Any other stored TemplateType value throws, naming the template.
                    throw new InvalidOperationException("Template type not supported:\r\n" + "  " + this.Name);
            }
        }

        public int GetDefaultQuantity(StockProduct product)
        {
            var templateType = GetLabelTemplateType();
            switch (templateType)
            {
                case Enumerations.LabelTemplateType.SpecifiedQuantity:
                    return DefaultQuantity;

                case Enumerations.LabelTemplateType.Item:
                    return Math.Max(Convert.ToInt32(product.StockActual), 0);


                case Enumerations.LabelTemplateType.Bin:
                    if (product == null) return 0;
                    return Math.Max(product.BinCount, 1);
                default:
                    throw new InvalidOperationException("Template type not supported:\r\n" + "  " + this.Name);
            }
        }
    }
}
