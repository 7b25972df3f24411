namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This interface defines all the methods to manage Stock Receipt Data. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockReceiptService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Sends the stock receipt.
        /// </summary>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <param name="stockReceipt">The stock receipt.</param>
        /// <returns>
        /// An object of ServiceResponse with the string result of the creation of the stock receipt 'undefined',
        /// 'receiveType', 'createCustomer', 'stockReceiptError' otherwise it will have the stock receipt number
        /// </returns>
        Task<StockReceiptCreationResult> SendStockReceipt(int branchID, int userID, StockReceiptWithLines stockReceipt);

        /// <summary>
        /// Asynchronous method to know id the client has active the Stock Transfer functionality in the back office.
        /// </summary>
        /// <returns>A boolean value indicating the Stock Transfer functionality availability</returns>
        Task<bool> StockTransferFunctionality();

        /// <summary>
        /// Asynchronous method to search a stock transfer by a number.
        /// </summary>
        /// <param name="toBranchId">The branch identifier to filter the search.</param>
        /// <param name="stockTransferNumber">The stock transfer number.</param>
        /// <param name="withLines">Indicates if the returned object must contain stock transfer lines.</param>
        /// <param name="includeSerializedProducts">Indicates if the single barcodes will be added in SerialNumber Parameter</param>
        /// <returns>A boolean value indicating the Stock Transfer functionality availability</returns>
        Task<StockTransferWithLines> SearchStockTransfer(int toBranchId, int stockTransferNumber, bool withLines = true, bool includeSerializedProducts = true);

        /// <summary>
        /// Asynchronous method to complete a stock transfer.
        /// </summary>
        /// <param name="userID">The user identifier</param>
        /// <param name="stockTransfer">The stock transfer details</param>
        /// <returns>A StockTransfer object with the updated data</returns>
        Task<StockTransfer> CompleteStockTransfer(int userID, StockTransfer stockTransfer);
    }
}
