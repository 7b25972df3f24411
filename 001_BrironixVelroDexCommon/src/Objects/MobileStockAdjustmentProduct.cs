/*
 * Holds raw integer product fields and exposes typed views of them. The getters cast the stored
 * codes to the pack-selling, product type and sub-type enums, and IsMemoTally turns its flag into
 * a bool.
 */
namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// Legacy version of the VelroDex product information without the Bins.
    /// </summary>
    public class MobileStockAdjustmentProduct
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public int ProductType { get; set; }
        public int ProductSubType { get; set; }
        public int PackPurchasing { get; set; }
        public int PackSelling { get; set; }
        public int UseMemoTally { get; set; }
        public string TallyLengths { get; set; }

        public Brironix.VelroDex.Common.Objects.Enumerations.PackSellingOptions GetPackSellingOptions()
        {
            return (Brironix.VelroDex.Common.Objects.Enumerations.PackSellingOptions)this.PackSelling;
        }

        public bool IsMemoTally()
        {
            // Any positive value counts as memo tally; zero and negatives do not.
            return this.UseMemoTally > 0;
        }

        public Brironix.VelroDex.Common.Objects.Enumerations.ProductType GetProductType()
        {
            // Goes through uint before the enum cast, so a negative stored value is reinterpreted
            // as a large unsigned number.
            return (Brironix.VelroDex.Common.Objects.Enumerations.ProductType)(uint)this.ProductType;
        }

        public Brironix.VelroDex.Common.Objects.Enumerations.ProductSubType GetProductSubType()
        {
            return (Brironix.VelroDex.Common.Objects.Enumerations.ProductSubType)this.ProductSubType;
        }
    }
}
