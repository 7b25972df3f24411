/*
 * Records pack references against stock count lines and checks whether a pack reference is already
 * in a count, both through the inherited REST client.
 */
using System;
using System.Threading.Tasks;

using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices
{
    public class StockCountPackRefServiceClient : RestServiceClient, IStockCountPackRefService
    {
        #region Overrides of RestServiceClient
        protected override string ControllerName
        {
            get { return "StockCountPackRef"; }
        }

        #endregion

        #region Implement IStockCountPackRefService 

        public async Task SetPackRef(int stockCountID, int auditBranchID, PackReference packRef, int lineNumber)
        {
            // The integers are sent as query values while the pack reference itself travels as the
            // POST body.
            var queryStringParams = new System.Collections.Generic.Dictionary<string, object>();
            queryStringParams["stockCountID"] = stockCountID.ToString();
            queryStringParams["auditBranchID"] = auditBranchID.ToString();
            queryStringParams["lineNumber"] = lineNumber.ToString();

            // The response content is typed as object and never read; only the error flag matters
            // here.
            var response = await PostAsync<object, PackReference>(packRef, queryStringParams);

			// If an exception occurred
			if (response.HasErrors)
			{
				// Failures surface as a plain Exception carrying the server message, so a failed
				// save never returns quietly.
				throw new Exception(response.Exception.Message);
			}
		}

        public async Task<bool> IsPackRefInStockCount(int stockCountID, int productID, string packRef)
        {
            // Only the free-text pack reference is escaped, with null treated as empty, so "A 1"
            // is sent as "A%201".
            var response = await GetAsync<bool>(string.Format("?stockCountID={0}&productID={1}&packRef={2}", 
                stockCountID,productID,Uri.EscapeDataString(packRef ?? string.Empty)), false, false);
            
            // The flag is returned as decoded, without a status check.
            return response.Response;
        }

        #endregion
    }
}
