namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This Interface exposes methods related to product for stock count. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountProductService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get a list of Products.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="productCode">The product code.</param>
        /// <returns>
        /// An object of ServiceResponse with a Stock Count Products as result if the returned status is success.
        /// </returns>
        Task<ObservableCollection<Product>> GetProductsForStockAdjustment(int branchId, int userId, string productCode);

        /// <summary>
        /// Asynchronous method to get look up a list of Products.
        /// </summary>
        /// <param name="branchId">Branch id.</param>
        /// <param name="userId">User id.</param>
        /// <param name="searchText">search text</param>
        /// <returns>An object of type ObservableCollection.</returns>
        Task<ObservableCollection<Product>> GetProductsForLookUp(int branchId, int userId, string searchText);

        /// <summary>
        /// Asynchronous method to get a list of products.
        /// </summary>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <param name="productCode">The product code.</param>
        /// <returns>
        /// List of products for the specified parameters.
        /// </returns>
        Task<ObservableCollection<Product>> GetProductsByProductCode(int branchID, int userID, string productCode);

        /// <summary>
        /// Get the stock count product by product code and product identifier.
        /// </summary>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="productId">The product identifier.</param>
        /// <returns>
        /// List of products for the specified parameters.
        /// </returns>
        Task<Product> GetProductByProductCodeAndId(int branchID, int userID, string productCode, int productId);

        /// <summary>
        /// Asynchronous method to get a product by manufacturer code.
        /// </summary>
        /// <param name="branchID">Branch identifier.</param>
        /// <param name="userID">User identifier.</param>
        /// <param name="manufacturerCode">Manufacturer code to get.</param>
        /// <returns>
        /// Observable collection of products that fall within the specified manufacturer code.
        /// </returns>
        Task<ObservableCollection<Product>> GetProductsByManufacturerCode(int branchID, int userID, string manufacturerCode);

        /// <summary>
        /// Asynchronous method to find a product by barcode.
        /// </summary>
        /// <param name="branchID">Branch identifier.</param>
        /// <param name="userID">User identifier.</param>
        /// <param name="barCode">Barcode to get.</param>
        /// <returns>
        /// Observable collection of products that fall within the specified product code.
        /// </returns>
        Task<ObservableCollection<Product>> GetProductsByBarCode(int branchID, int userID, string barCode);

        /// <summary>
        /// Asynchronous method to check whether stock products are available or not.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="exactMatchOnly">if set to <c>true</c> return records that have the exact criteria.</param>
        /// <param name="includeSpecials">if set to <c>true</c> include special products.</param>
        /// <param name="searchBarCodes">if set to <c>true</c> [search bar codes].</param>
        /// <param name="searchManufacturerCodes">if set to <c>true</c> [search manufacturer codes].</param>
        /// <param name="searchProductCodes">if set to <c>true</c> [search product codes].</param>
        /// <param name="searchDescriptions">if set to <c>true</c> [search descriptions].</param>
        /// <param name="searchCriteria">The search criteria.</param>
        /// <param name="summaryOnly">if set to <c>true</c> only returns certain data columns.</param>
        /// <returns>
        /// Whether stock products are available or not.
        /// </returns>
        Task<bool> IsStockProductsAvailable(int branchId, int userId, bool exactMatchOnly, bool includeSpecials, bool searchBarCodes, bool searchManufacturerCodes, bool searchProductCodes, bool searchDescriptions, string searchCriteria, bool summaryOnly);

        /// <summary>
        /// Asynchronous method to Get the stock count filtered by the specified parameters.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="exactMatchOnly">if set to <c>true</c> return records that have the exact criteria.</param>
        /// <param name="includeSpecials">if set to <c>true</c> include special products.</param>
        /// <param name="searchBarCodes">if set to <c>true</c> [search bar codes].</param>
        /// <param name="searchManufacturerCodes">if set to <c>true</c> [search manufacturer codes].</param>
        /// <param name="searchProductCodes">if set to <c>true</c> [search product codes].</param>
        /// <param name="searchDescriptions">if set to <c>true</c> [search descriptions].</param>
        /// <param name="searchCriteria">The search criteria.</param>
        /// <param name="summaryOnly">if set to <c>true</c> only returns certain data columns </param>
        /// <returns>
        /// Observable collection of products that fall within the specified search criteria.
        /// </returns>
        Task<ObservableCollection<StockProduct>> GetStockCountProduct(int branchId, int userId, bool exactMatchOnly, bool includeSpecials, bool searchBarCodes, bool searchManufacturerCodes, bool searchProductCodes, bool searchDescriptions, string searchCriteria, bool summaryOnly);

        /// <summary>
        /// Gets the product detail.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="summaryonly">if set to <c>true</c> only returns certain data columns.</param>
        /// <returns>Product details dependening of the arguments.</returns>
        Task<ProductDetail> GetProductDetail(int userId, int branchId, int productId, bool summaryonly);

        /// <summary>
        /// Gets the barcodes for a given product id.
        /// </summary>
        /// <param name="ProductID">The product identifier.</param>
        /// <returns>List of barcodes for a given product.</returns>
        Task<IEnumerable<StockCountProductBarCode>> GetBarcodes(int ProductID);

        /// <summary>
        /// Gets the pers for a given product id.
        /// </summary>
        /// <param name="ProductID">The product identifier.</param>
        /// <returns>List of pers for a given product.</returns>
        Task<IEnumerable<Per>> GetPersByProductID(int ProductID);

        /// <summary>
        /// Adds product barcode
        /// </summary>
        /// <param name="productBarcode"> Product barcode to add</param>
        /// <returns>True if it was successfully, false otherwise.</returns>
        Task<bool> PostBarcode(StockCountProductBarCode productBarcode);

        /// <summary>
        /// Deletes a Product Barcode
        /// </summary>
        /// <param name="ProductBarcodeID">The product barcode identifier.</param>
        /// <returns>True if it was successfully, false otherwise.</returns>
        Task<bool> DeleteBarcode(string ProductBarcodeID);

        /// <summary>
        /// Updates product barcodes
        /// </summary>
        /// <param name="productBarcodes">Product barcodes to update</param>
        /// <returns>True if it was successfully, false otherwise.</returns>
        Task<bool> UpdateBarcode(IEnumerable<StockCountProductBarCode> productBarcodes);

        /// <summary>
        /// Determines if Barcodes service is available.
        /// </summary>
        /// <returns>Whether the service is available or not.</returns>
        Task<bool> IsBarcodesServiceAvailable();

        /// <summary>
        /// Gets if the bar code is duplicated.
        /// </summary>
        /// <param name="barcode">The bar code.</param>
        /// <param name="ProductID">The product identifier.</param>
        /// <returns>Whether barcode is duplicated or not.</returns>
        Task<bool> IsBarcodeDuplicated(string barcode, int ProductID);
    }
}
