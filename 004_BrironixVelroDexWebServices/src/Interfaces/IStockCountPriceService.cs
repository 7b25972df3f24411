namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// Interface to define all the operations to be done in the price inside Stock Count.
    /// </summary>
    public interface IStockCountPriceService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Gets the product linked to the stock count.
        /// </summary>
        /// <param name="branchID">Integer representing branch Id value</param>
        /// <param name="userID">Integer representing user Id value</param>
        /// <param name="productCode">Product code to search for.</param>
        /// <returns>An observable collection of type Product.</returns>
        Task<ObservableCollection<Product>> GetProductPrice(int branchID, int userID, string productCode);
    }
}
