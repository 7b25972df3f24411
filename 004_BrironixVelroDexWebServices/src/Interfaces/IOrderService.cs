namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Common.Interfaces;
    using Common.Objects;

    /// <summary>
    /// This Interface exposes methods to manage Orders like Picking. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IOrderService : IServiceBase, IConfirmationDataManager
    {
        /// <summary>
        /// This methods determines if the Order service is feasible or not.
        /// </summary>
        /// <param name="orderNumber"> The order number.</param>
        /// <returns>Whether the Order service is feasible or not.</returns>
        Task<bool> IsSetStatusServerAvailable(int orderNumber);

        /// <summary>
        /// Confirm or unconfirm an order.
        /// </summary>
        /// <param name="mobileOrderStatus">An entity that contains all the information needed to execute this method.</param>
        /// <returns>A string that represent the result of the operation.</returns>
        Task<string> SetStatusAsync(MobileOrderStatusDetail mobileOrderStatus);
    }
}
