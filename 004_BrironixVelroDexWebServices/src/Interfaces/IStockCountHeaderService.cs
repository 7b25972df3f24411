namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This interface defines all the methods to manage Stock Count Header entity. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountHeaderService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get the headers filtered by the specified branch id and user id.
        /// </summary>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <returns>
        /// An object of ServiceResponse with an IEnumerable of Stock Count Header as result if the returned status is success.
        /// </returns>
        Task<IEnumerable<StockCountHeader>> GetStockCountHeaders(int branchID, int userID);
    }
}
