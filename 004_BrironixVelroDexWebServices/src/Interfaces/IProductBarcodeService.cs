namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// Interface to manage the Product Barcodes DataSource. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public partial interface IProductBarcodeService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get the barcodes.
        /// </summary>
        /// <param name="stockCountID">Stock count identificator to the barcodes.</param>
        /// <returns> A list of stock count product barcodes that fall within the specified Stock Count identificator.</returns>
        Task<ServiceResponse<IEnumerable<StockCountProductBarCode>>> GetProductBarcodeByStockCountID(int stockCountID);

        /// <summary>
        /// Asynchronous method to get the barcodes selected in the picking line.
        /// </summary>
        /// <param name="orderID">Product identificator to the barcodes.</param>
        /// <returns> A list of order picking barcodes that fall within the specified order identificator.</returns>
        Task<ServiceResponse<IEnumerable<OrderLineBarCode>>> GetProductBarcodeByOrderID(int orderID);

        /// <summary>
        /// This methods determines if the product barcodes service is feasible or not.
        /// </summary>
        /// <returns>Whether the product barcodes service is feasible or not.</returns>
        Task<ServiceResponse<bool>> IsThisServiceAvailable();

        /// <summary>
        /// Method for getting the per item specified by the barcode.
        /// </summary>
        /// <param name="barcode">Product barcode.</param>
        /// <returns>The Per item.</returns>
        Task<ServiceResponse<Per>> GetPerByProductBarcode(string barcode);
    }
}
