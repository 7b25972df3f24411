namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This interface defines all the methods to manage Stock adjustment. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockAdjustmentsService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to set the quantity and location of a product in stock.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="reference">Reference to identify an stock adjustment.</param>
        /// <param name="location">The product bin location.</param>
        /// <param name="tallyQuantity">The inventory counter for product.</param>
        /// <param name="scalarQuantity">Quantity of products.</param>
        /// <returns> A boolean defining the successful or failed operation.</returns>
        Task<bool> SetStockAdjustments(int branchId, int userId, int productId, string reference, string location, SimpleTally tallyQuantity, decimal scalarQuantity);

        /// <summary>
        /// Verifies if the client does not have the BIM8A (Complete Stock Adjustment) and CHAR280 (Mobile - Check Curr Stock Type) system options activated, otherwise it cannot modify the stock actual and allocated
        /// </summary>
        /// <returns>A boolean value to indicate that CanSetCompleteStockAdjustments should be called instead of SetStockAdjustments</returns>
        Task<bool> CanSetCompleteStockAdjustments();

        /// <summary>
        /// Asynchronous method that modifies the stock actual and allocated includimg all the stocks
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="reference">Reference to identify an stock adjustment.</param>
        /// <param name="location">The product bin location.</param>
        /// <param name="length">The product length</param>
        /// <param name="stockActual">The beginning inventory counter for the product</param>
        /// <param name="stockDue">The inventory counter for the product due.</param>
        /// <param name="stockOnOrder">The inventory counter for the product on order.</param>
        /// <param name="stockAllocated">The inventory counter for the product allocated.</param>
        /// <param name="stockReserved">The inventory counter for the product reserved.</param>
        /// <param name="stockSuspense">The inventory counter for the product suspense.</param>
        /// <param name="stockThirdParty">The inventory counter for the product third party.</param>
        /// <param name="stockAwaitingProcess">The inventory counter for the product awaiting process.</param>
        /// <param name="stockAwaitingProcessNotAvailable">The stock awaiting process not available.</param>
        /// <returns> A boolean defining the successful or failed operation.</returns>
        Task<bool> SetCompleteStockAdjustments(long branchId, int userId, long productId, string reference, string location, decimal length, decimal stockActual, decimal stockDue, decimal stockOnOrder, decimal stockAllocated, decimal stockReserved, decimal stockSuspense, decimal stockThirdParty, decimal stockAwaitingProcess, decimal stockAwaitingProcessNotAvailable);

        /// <summary>
        /// Gets the mobile products types asynchronously.
        /// </summary>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="productID">The product identifier.</param>
        /// <returns>Returns an IEnumerable of MobileStockAdjustmentProduct.</returns>
        Task<IEnumerable<MobileStockAdjustmentProduct>> GetMobileProductsTypes(int branchID, int productID);

        /// <summary>
        /// Determines if Stock Product service is available.
        /// </summary>
        /// <returns>Whether the service is available or not.</returns>
        Task<bool> IsStockProductSvcAvailable();
    }
}
