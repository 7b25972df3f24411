using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Net;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// Every request this client makes goes to the StockAdjustment controller.
    /// </summary>
    public class StockAdjustmentsServiceClient : RestServiceClient, IStockAdjustmentsService
    {
        #region Overrides of RestServiceClient

        protected override string ControllerName 
        {
            get { return "StockAdjustment"; }
        }

        #endregion
        #region Implement IStockAdjustmentsService 

        /// <summary>
        /// Call to find out if the SetCompleteStockAdjustments end point exists on the server
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CanSetCompleteStockAdjustments()
        {
            // A HEAD probe shows whether the endpoint exists, so callers can check before calling
            // SetCompleteStockAdjustments.
            var response =  await HeadAsync("/CanSetCompleteStockAdjustments", true);
            return response.Response;
        }

        /// <summary>
        /// Sets the stock adjustments
        /// </summary>
        /// <param name="branchId">The current session branch id</param>
        /// <param name="userId">The user id.</param>
        /// <param name="productId">The product id.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="location">The location.</param>
        /// <param name="tallyQuantity">The quantity.</param>
        /// <param name="scalarQuantity">The scalar quantity of the stock adjustment for actual, due, reserved, etc..</param>
        /// <returns></returns>
        public Task<bool> SetStockAdjustments(
            int branchId, int userId, int productId, string reference, string location, SimpleTally tallyQuantity, decimal scalarQuantity)
        {
            // The body runs on the thread pool, so a failure surfaces as a WebException when the
            // returned task is awaited, not when this method is called.
            return Task.Run(
                async () =>
                {
                    var queryStringParams = new Dictionary<string, object>
                    {
                        { "branchId", branchId },
                        { "userId", userId },
                        { "productId", productId },
                        { "reference", reference },
                        { "location", location??string.Empty },
                        { "quantity", scalarQuantity }
                    };
                    
                    //note that we are calling Response.Exception.Message because the message responses need to be in plain english
                    var response = await PostAsync<object, string>(tallyQuantity?.TallyString, queryStringParams);
                    // Only HTTP 201 Created counts as success here; any other status, including
                    // 200, throws with the message from the response exception.
                    if (response.StatusCode != HttpStatusCode.Created)
                    {
                        throw new WebException(response.Exception.Message);
                    }

                    return true;
                });
        }

        /// <summary>
        /// Sets the complete stock adjustments.
        /// </summary>
        /// <param name="branchId">The branch id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="productId">The product id.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="location">The location.</param>
        /// <param name="length">The length.</param>
        /// <param name="stockActual">The stock actual.</param>
        /// <param name="stockDue">The stock due.</param>
        /// <param name="stockOnOrder">The stock on order.</param>
        /// <param name="stockAllocated">The stock allocated.</param>
        /// <param name="stockReserved">The stock reserved.</param>
        /// <param name="stockSuspense">The stock suspense.</param>
        /// <param name="stockThirdParty">The stock third party.</param>
        /// <param name="stockAwaitingProcess">The stock awaiting process.</param>
        /// <param name="stockAwaitingProcessNotAvailable">The stock awaiting process not available.</param>
        /// <returns>
        /// [bool] The response returned by the web service.
        /// </returns>
        /// <exception cref="System.Net.WebException">
        /// If the web service did not respond with HTTP 200, a WebException will be thrown.
        /// </exception>
        public Task<bool> SetCompleteStockAdjustments(
            long branchId, int userId, long productId, string reference, string location, decimal length,
            decimal stockActual, decimal stockDue, decimal stockOnOrder, decimal stockAllocated, decimal stockReserved, decimal stockSuspense,
            decimal stockThirdParty, decimal stockAwaitingProcess, decimal stockAwaitingProcessNotAvailable)
        {
            return Task.Run(
                async () =>
                {
                    var completeStockAdjustments = new Dictionary<string, object>
                    {
                        { "userId", userId },
                        { "branchId", branchId },
                        { "productId", productId },
                        { "reference", reference },
                        { "location", location == null? string.Empty : location },
                        { "length", length },
                        { "stockActual", stockActual },
                        { "stockDue", stockDue },
                        { "stockOnOrder", stockOnOrder },
                        { "stockAllocated", stockAllocated },
                        { "stockReserved", stockReserved },
                        { "stockSuspense", stockSuspense },
                        { "stockThirdParty", stockThirdParty },
                        { "stockAwaitingProcess", stockAwaitingProcess },
                        { "stockAwaitingProcessNotAvailable", stockAwaitingProcessNotAvailable }
                    };

                    string queryString = AddQueryStringParameters(completeStockAdjustments);

                    // This endpoint takes everything on the query string and sends no body; unlike
                    // SetStockAdjustments, it treats HTTP 200 OK as success.
                    var response = await GetAsync<bool>("/Complete/" + queryString, false, false);
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new WebException(response.Exception.Message);
                    }

                    // Success returns the server's own bool, so a 200 response can still yield
                    // false.
                    return response.Response;
                });
        }

        public Task<IEnumerable<MobileStockAdjustmentProduct>> GetMobileProductsTypes(int branchID, int productID)
        {
            return Task.Run<IEnumerable<MobileStockAdjustmentProduct>>(async () =>
            {
                // A failed request is not checked here; the caller gets whatever Response holds,
                // which may be null.
                var result = await GetAsync<IEnumerable<MobileStockAdjustmentProduct>>($"/Branch/{branchID}/Products/{productID}", false, false);
                return result.Response;
            });
        }
        #endregion

        /// <summary>
        /// Returns whether the WST supports stock adjustments.
        /// </summary>
        /// <returns>true if it supports it,  otherwise false.</returns>
        public Task<bool> IsStockProductSvcAvailable() 
        {
            return Task.Run(async () =>
            {
                // The /Branch route answering a HEAD request is taken to mean the server supports
                // stock adjustments.
                var result = await this.HeadAsync("/Branch", true);
                return result.Response;
            });
        }      
    }
}
