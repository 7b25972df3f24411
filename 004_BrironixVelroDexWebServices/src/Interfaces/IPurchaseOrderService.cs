namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This Interface exposes methods related to purchase orders. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IPurchaseOrderService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to complete a purchase order.
        /// </summary>
        /// <param name="branchID">Branch identificator to complete the order.</param>
        /// <param name="purchaseOrderNumber">Purchase Order number.</param>
        /// <param name="withLines">Indicates if the returned object must contain purchase order lines.</param>
        /// <returns>A <see cref="Brironix.VelroDex.Common.Objects.PurchaseOrderWithLines"/> as result of the operation.</returns>
        Task<PurchaseOrderWithLines> SearchPurchaseOrder(int branchID, int purchaseOrderNumber, bool withLines = true);
    }
}
