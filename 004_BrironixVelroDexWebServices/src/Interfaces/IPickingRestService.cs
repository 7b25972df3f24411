namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// Interface to manage the Picking Service. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IPickingRestService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// This methods determines if the Picking service is feasible or not.
        /// </summary>
        /// <returns>Whether the Picking service is feasible or not</returns>
        Task<bool> IsThisServiceAvailable();

        /// <summary>
        /// This method indicates if the order services are available to try.
        /// </summary>
        /// <returns> Whether the services are available or not.</returns>
        Task<bool> IsCutToLengthSystemOptionsAvailable();

        /// <summary>
        /// This method returns the order lines for the given order number, if it has a cut to length product.
        /// </summary>
        /// <param name="OrderId">Order Number.</param>
        /// <returns>A collection of orders, which represent this order.</returns>
        Task<List<OrderLine>> GetOrderLines(int OrderId);
    }
}
