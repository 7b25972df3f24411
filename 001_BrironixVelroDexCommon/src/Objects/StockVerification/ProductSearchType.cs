namespace Brironix.VelroDex.Common.Objects.StockVerification
{
    /// <summary>
    /// Which codes a stock count product search matches; sent by name.
    /// </summary>
    public enum ProductSearchType
    {
        All,
        ProductCodes,
        ManufacturerCodes,
        BarCodes
    }

    /// <summary>
    /// A product as the stock count product search returns it.
    /// </summary>
    public class StockProductService
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public bool Special { get; set; }
    }
}
