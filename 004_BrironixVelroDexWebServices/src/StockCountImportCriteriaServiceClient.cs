/*
 * Looks up the import criteria for one stock count at one branch, running the request on a
 * thread-pool task and handing back whatever payload the REST client decodes.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices
{
    public class StockCountImportCriteriaServiceClient : RestServiceClient, IStockCountImportCriteriaService
    {
        #region Overrides of RestServiceClient

        protected override string ControllerName 
        {
            get { return "StockCountImportCriteria"; }
        }

        #endregion

        #region Implement IStockCountImportCriteriaService 

        public Task<StockCountImportCriteria> GetStockCountImportCriteria(string branchId, string stockCountId)
        {
              // The caller gets the Task.Run task, which completes with the decoded criteria once
              // the inner request finishes.
              return Task.Run(async () =>{
              var queryStringParams = new Dictionary<string, object>()
                 {
                   { "branchId", branchId },
                   { "stockCountId", stockCountId }
                 };

              // The two IDs go to GetAsync as a dictionary of query values rather than as path
              // segments, and are passed on as the strings the caller gave.
              var response = await GetAsync<StockCountImportCriteria>(queryStringParams, false);
              return response.Response;
          });
        }

        #endregion
    }
}
