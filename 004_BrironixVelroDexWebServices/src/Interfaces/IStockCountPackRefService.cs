namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// Defines all the methods related to set pack references. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountPackRefService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to set the pack reference for the selected product.
        /// </summary>
        /// <param name="stockCountID">Stock count id</param>
        /// <param name="auditBranchID">Audit Branch Id</param>
        /// <param name="packRef">Pack reference to set</param>
        /// <param name="lineNumber">Line number related</param>
        /// <returns>A task with the process.</returns>
        Task SetPackRef(int stockCountID, int auditBranchID, PackReference packRef, int lineNumber);

        /// <summary>
        /// Asynchronous method to check if pack refrence is valid.
        /// </summary>
        /// <param name="stockCountID">Stock count id</param>
        /// <param name="productID">Product ID</param>
        /// <param name="packRef">Pack reference to check</param>
        /// <returns>Whether the pack ref is in stock count or not.</returns>
        Task<bool> IsPackRefInStockCount(int stockCountID, int productID, string packRef);
    }
}
