namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;
    using Brironix.VelroDex.Common.Objects.Enumerations;

    /// <summary>
    /// This Interface exposes methods related to stock count data entity be available through a WCF service or a REST api. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountDataService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get Stock Count details. This method called a stored pocedure that gets back the data to Mobile in batches of 4000 records.
        /// </summary>
        /// <param name="importparams">The import parameters.</param>
        /// <returns>
        /// An object of ServiceResponse with an IEnumerable of Stock Count Header as result if the returned status is success.
        /// </returns>
        Task<IEnumerable<StockCountData>> GetStockCountDetail(StockCountImportParameters importparams);

        /// <summary>
        /// Asynchronous method to get Stock Count detail matching a passed-in search string.
        /// </summary>
        /// <param name="branchID">branch id of the user requesting data.</param>
        /// <param name="userID">user id of the user requesting data.</param>
        /// <param name="device">The device from which lookup is occurring.</param>
        /// <param name="stockCountHeader"> The stock count header</param>
        /// <param name="includeNonStocked">if true, include detail for counted products that don't appear in the stock count product list.</param>
        /// <param name="lookupText">The lookup text.</param>
        /// <param name="countBehaviorWhenIdentifierMissing">The count behavior when identifier missing, this is a mobile configuration to specify the action when the identifier is missing.</param>
        /// <returns>
        /// An object of ServiceResponse with an IEnumerable of Stock Count Data as result if the returned status is success.
        /// </returns>
        Task<StockCountData> GetStockCountDataLookup(int branchID, int userID, string device, StockCountHeader stockCountHeader, bool includeNonStocked, string lookupText, CountBehaviorWhenIdentifierMissing countBehaviorWhenIdentifierMissing);

        /// <summary>
        /// Asynchronous method to set a stock count data entry, saving to the data base.
        /// </summary>
        /// <param name="branchID">the data entry branch id.</param>
        /// <param name="userID">the data entry user id.</param>
        /// <param name="device">The device.</param>
        /// <param name="auditReference">The audit reference.</param>
        /// <param name="ticketId">The ticket identifier.</param>
        /// <param name="row">The row.</param>
        /// <param name="raiseErrorOnFirstOccurrenceOfInvalidProductOnly">if set to <c>true</c> [raise error on first occurrence of invalid product only].</param>
        /// <param name="passedProductID">The passed in product identifier.</param>
        /// <returns>
        /// An object of ServiceResponse with a boolean as result if the returned status is success.
        /// </returns>
        Task<string> SetStockCountData(int branchID, int userID, string device, int auditReference, int ticketId, StockCountDataWithHeader row, bool raiseErrorOnFirstOccurrenceOfInvalidProductOnly, int passedProductID);

        /// <summary>
        /// Is looking up the product.
        /// </summary>
        /// <returns>Whether the lookup is product or bin location.</returns>
        Task<bool> IsLookupGettingProductType();
    }
}
