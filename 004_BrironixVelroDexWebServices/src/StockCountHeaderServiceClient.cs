/*
 * Fetches the stock count headers for one branch and user through the inherited REST client,
 * addressing the controller named below.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices
{
    public class StockCountHeaderServiceClient : RestServiceClient, IStockCountHeaderService
    {
        #region Overrides of RestServiceClient

        protected override string ControllerName 
        {
            get { return "StockCountHeader"; }
        }
        #endregion
        #region Implement IStockCountHeaderService 

        public async Task<IEnumerable<StockCountHeader>> GetStockCountHeaders(int branchID, int userID)
        {
          // The IDs become path segments, so branch 3 and user 12 request "/3/12"; the payload
          // comes back without any status check.
          var response = await GetAsync<IEnumerable<StockCountHeader>>($"/{branchID}/{userID}", true, false);
          return response.Response;
        }

        #endregion
    }
}
