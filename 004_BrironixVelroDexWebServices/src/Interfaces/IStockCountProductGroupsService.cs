namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This interface defines all the methods to manage Stock Count Product Groups entity available due to the ARTPRODGRP service operation that could be run using both WCF and REST implementations (for that reason the interface inherit of IServiceBase interface). Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockCountProductGroupsService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get a list of Products per code.
        /// </summary>
        /// <returns>A list of StockCountProductGroupNode</returns>
        Task<List<StockCountProductGroupNode>> GetProductCodes();
    }
}
