/*
 * Fetches the product group nodes used by stock counts, running the request on a thread-pool task.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices
{
    public class StockCountProductGroupsServiceClient : RestServiceClient, IStockCountProductGroupsService
    {
        #region Overrides of RestServiceClient

        protected override string ControllerName 
        {
            get { return "StockCountProductGroups"; }
        }

        #endregion

        #region Implement IStockCountProductGroupsService 
                  
        public Task<List<StockCountProductGroupNode>> GetProductCodes()
        {
          return Task.Run(async () =>
          {
              // An empty path sends the request to the controller root with no extra segments or
              // query values.
              var response = await GetAsync<List<StockCountProductGroupNode>>(string.Empty, true, false);
              // The list is returned as decoded, without any status or error check.
              return response.Response;
          });
        }
        
        #endregion
    }
}
