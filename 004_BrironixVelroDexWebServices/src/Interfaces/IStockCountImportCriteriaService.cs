namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This Interface exposes methods related to retrieve Stock Counts. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountImportCriteriaService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get the stock count detail filtered by branch and stock count.
        /// </summary>
        /// <param name="branchId">Branch identificator to get stock count detail.</param>
        /// <param name="stockCountId">Stock count ud to get stock count detail.</param>
        /// <returns>
        /// An object of ServiceResponse with a Stock Count Headers as result if the returned status is success.
        /// </returns>
        Task<StockCountImportCriteria> GetStockCountImportCriteria(string branchId, string stockCountId);
    }
}
