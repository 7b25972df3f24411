using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices
{
    public class StockCountDataServiceClient : RestServiceClient, IStockCountDataService
    {
        #region Overrides of RestServiceClient

        protected override string ControllerName 
        {
            get { return "StockCountData"; }
        }

        #endregion
        
        public async Task<IEnumerable<StockCountData>> GetStockCountDetail(StockCountImportParameters importParams) 
        {
            //Wrap up our import params object
            var json = JsonConvert.SerializeObject(importParams);
            // The parameters are sent as Base64 JSON in one query value so that nested criteria
            // fit in a GET request.
            var data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            var queryStringParameter = string.Format("?importParamsJsonBase64={0}", Uri.EscapeDataString(data));

            var response = await GetAsync<List<StockCountData>>(queryStringParameter, false, false);
            return response.Response;
        }

		/// <summary>
		/// Sets the stock count. 
		/// </summary>
		/// <param name="branchID">The branch ID.</param>
		/// <param name="userID">The user ID.</param>
		/// <param name="deviceID">The device ID.</param>
		/// <param name="auditReference">The stock count id.</param>
		/// <param name="ticketId">The ticket id.</param>
		/// <param name="stockCount">The data.</param>
		/// <param name="raiseErrorOnFirstOccurrenceOfInvalidProductOnly">if set to <c>true</c> [raise error on first occurrence of invalid product only].</param>
		public async Task<string> SetStockCountData(int branchID, int userID, string deviceID, int auditReference, int ticketId,
			StockCountDataWithHeader stockCount, bool raiseErrorOnFirstOccurrenceOfInvalidProductOnly = true, int passedProductID = 0)
		{
			var parameters = new Dictionary<string, object>();

			parameters["branchID"] = branchID.ToString();
			parameters["userID"] = userID.ToString();
			// A null deviceID throws NullReferenceException here, before any request is made.
			parameters["deviceID"] = deviceID.ToString();
			parameters["auditReference"] = auditReference.ToString();
			parameters["ticketId"] = ticketId.ToString();
			parameters["raiseErrorOnFirstOccurrenceOfInvalidProductOnly"] = raiseErrorOnFirstOccurrenceOfInvalidProductOnly.ToString();

			// The passedProductID argument is not used; the product ID is taken from the count
			// data and sent only when it is positive.
			if (stockCount.Data.ProductID > 0)
			{
				parameters["passedProductID"] = stockCount.Data.ProductID;
			}

            // We need to catch any access errors. They usually mean we don't have permission to the stock count
			//	and can't use stock count products.
            var response = await PostAsync<string, StockCountDataWithHeader>(stockCount, parameters);

			// If an exception occurred
			if (response.HasErrors)
			{
                // We'll ignore any HTTP 404 errors when tickets are not in use.
                if (response.StatusCode != HttpStatusCode.NotFound ||
                    stockCount.GetUseTickets() != UseTicketsType.None)
                {
                    // Otherwise
                    throw new WebException(response.Exception.Message);
                }
			}

            return response.Response;
        }

        public async Task<StockCountData> GetStockCountDataLookup(int branchID, int userID, string deviceid, StockCountHeader stockCountHeader, 
            bool includeNonStocked, string lookupText, CountBehaviorWhenIdentifierMissing identifierType) 
        {
            var parameters = new Dictionary<string, object>();

            parameters["branchID"] = branchID.ToString();
            parameters["userID"] = userID.ToString();
            parameters["deviceid"] = deviceid;
            parameters["includeNonStocked"] = includeNonStocked.ToString();
            parameters["lookupText"] = lookupText;
            parameters["identifierType"] = identifierType.ToString();

            var response = await PostAsync<StockCountData, StockCountHeader>(stockCountHeader, parameters);

            // Any error from the lookup throws, unlike the stock count post, which lets some 404s
            // through.
            if (response.HasErrors)
            {
                    throw new WebException(response.Exception.Message);
            }

            return response.Response;
        }

        public async Task<bool> IsLookupGettingProductType()
        {
            var request = await HeadAsync(null, true);
            // A non-OK status means the server doesn't support the feature, so this returns false
            // instead of throwing.
            if (request.StatusCode != HttpStatusCode.OK)
                return false;

            return request.Response;
        }
    }
}
