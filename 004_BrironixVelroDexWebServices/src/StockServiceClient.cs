/*
 * Wraps the Stock controller of a REST service. Each method builds a route as a list of path
 * segments, a path string, or a query string made from a dictionary, and passes it to the
 * inherited GetAsync, PostAsync or HeadAsync helpers, returning the response's Response value.
 * Availability probes send HEAD requests and return the boolean they get back. Error handling
 * differs by method: some throw a WebException that carries only the message, GetProducts and
 * GetProductsPerCodes rethrow the response's own exception, and the rest return Response without
 * checking HasErrors. The Task.Run wrappers move the call onto a thread-pool thread.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brironix.VelroDex.WebServices.Objects;

namespace Brironix.VelroDex.WebServices
{
    public class StockServiceClient : RestServiceClient, IStockService
    {
        protected override string ControllerName => "Stock";

        public async Task<bool> IsThisServiceAvailable()
        {
            // No sub-route is passed here, unlike the other HEAD probes in this class, which all
            // name a path.
            var serviceResponse = await HeadAsync(null, true);
            return serviceResponse.Response;
        }

        public async Task<bool> IsPermissionsByProductTabSvcAvailable()
        {
            var operation = new List<string>
            {
                "HeadIsAvailablePermissionsByProductTabSystemOption"
            };

            // This availability check is a GET that deserializes a bool, not a HEAD probe like the
            // other Is... methods.
            var svrResponse = await this.GetAsync<bool>(operation);

            return svrResponse.Response;
        }

        public async Task<bool> CanSendNullSupplier()
        {
            var serviceResponse = await HeadAsync("/CanSendNullSupplier", true);
            return serviceResponse.Response;
        }

        public async Task<List<PriceChange>> GetSellingPriceChanges(int productId, int branchId)
        {
            // Segments stay in this order, so productId 42 and branchId 7 give Prices, Products,
            // 42, Branches, 7.
            var operation = new List<string>
            {
                "Prices", "Products", productId.ToString(), "Branches", branchId.ToString()
            };
            var svrResponse = await this.GetAsync<List<PriceChange>>(operation);

            return svrResponse.Response;
        }

        public async Task<List<ProductPerCode>> GetProductPerCodes(int branchId = 0, int productId = 0, bool purchasing = false)
        {
            // The defaults are still sent as segments, and bool.ToString is capitalized, so a call
            // with no arguments gives PerCodes, Branches, 0, Products, 0, Purchasing, False.
            var operation = new List<string> { "PerCodes", "Branches", branchId.ToString(), "Products", productId.ToString(), "Purchasing", purchasing.ToString() };
            var svrResponse = await this.GetAsync<List<ProductPerCode>>(operation);
            return svrResponse.Response;
        }

        public async Task<List<Supplier>> GetSuppliers()
        {
            var operation = new List<string> { "Suppliers" };
            var svrResponse = await this.GetAsync<List<Supplier>>(operation);

            return svrResponse.Response;
        }

        public async Task<List<PurchaseRequest>> SendPurchaseRequests(int userID, List<PurchaseRequest> purchaseRequests)
        {
            // The user id comes before the resource name, and the service's reply is read as the
            // same list type. HasErrors is not checked, unlike SendLabelRequests below.
            var operation = new[] { $"{userID}", "PurchaseRequests" };
            var svrResponse = await this.PostAsync<List<PurchaseRequest>, List<PurchaseRequest>>(purchaseRequests, operation);
            return svrResponse.Response;
        }

        public async Task<List<LabelRequest>> SendLabelRequests(int userID, List<LabelRequest> labelRequests)
        {
            var operation = new[] { $"{userID}", "LabelRequests" };
            var svrResponse = await this.PostAsync<List<LabelRequest>, List<LabelRequest>>(labelRequests, operation);
            // The error becomes a WebException that keeps only the message, so the original
            // exception type and stack trace do not reach the caller.
            if(svrResponse.HasErrors)
            {
                throw new System.Net.WebException(svrResponse.Exception.Message);
            }
            return svrResponse.Response;
        }

        public async Task<List<LabelTemplate>> GetLabelTemplates()
        {
            var operation = new List<string> { "LabelTemplates" };
            var svrResponse = await this.GetAsync<List<LabelTemplate>>(operation);
            return svrResponse.Response;
        }

        public async Task<bool> PostBinLocations(int userID, int branchID, int productID, string binLocations)
        {
            // Segments alternate between a name and its value, and the binLocations string is sent
            // as the POST body rather than in the route.
            var operation = new[] { "BinLocations", "userID", $"{userID}", "branchID", $"{branchID}", "productID", $"{productID}" };
            var svrResponse = await this.PostAsync<bool, string>(binLocations, operation);

            return svrResponse.Response;
        }

        /// <summary>
        /// Consume the label requests sending method provisioned by the service
        /// </summary>
        /// <param name="userID">User Id.</param>
        /// <param name="labelRequest">LabelRequest</param>
        /// <returns>Task<bool></returns>
        public async Task<bool> SendLabelRequest(int userID, LabelRequest labelRequest)
        {
            var operation = new[] { $"{userID}", "LabelRequest" };
            var svrResponse = await this.PostAsync<bool, LabelRequest>(labelRequest, operation);
            if (svrResponse.HasErrors)
            {
                throw new System.Net.WebException(svrResponse.Exception.Message);
            }
            return svrResponse.Response;
        }

        /// <summary>
        /// Consume the purchase requests sending method provisioned by the service
        /// </summary>
        /// <param name="userID">User Id.</param>
        /// <param name="purchaseRequest">PurchaseRequest</param>
        /// <returns>Task<bool></returns>
        public async Task<bool> SendPurchaseRequest(int userID, PurchaseRequest purchaseRequest)
        {
            var operation = new[] { $"{userID}", "PurchaseRequest" };
            var svrResponse = await this.PostAsync<bool, PurchaseRequest>(purchaseRequest, operation);
            if (svrResponse.HasErrors)
            {
                throw new System.Net.WebException(svrResponse.Exception.Message);
            }
            return svrResponse.Response;
        }

        /// <summary>
        /// Consume the product types getting method provisioned by the service
        /// </summary>
        /// <param name="application">Application name (StockVerification,StockCount,etc)</param>
        /// <returns>Task<IEnumerable<KeyValuePair<int, string>>></returns>
        public Task<IEnumerable<KeyValuePair<int, string>>> GetProductTypes(string application = "StockVerification")
        {
            return Task.Run(async () =>
            {
                // Starts as an empty list, so a service error returns an empty sequence instead of
                // throwing.
                IEnumerable<KeyValuePair<int, string>> productTypes = new List<KeyValuePair<int, string>>();

                var operation = new[] { "ProductTypes", application };
                var serviceResponse = await this.GetAsync<List<int>>(operation);
                if (!serviceResponse.HasErrors)
                {
                    // Only ids at or below the numeric value of ProductType.TimeBased are kept,
                    // and each is paired with its enum description. The Where and Select run
                    // lazily, so the filtering happens when the caller enumerates the result,
                    // after this task has completed.
                    productTypes = serviceResponse.Response.Where(w => w <= (int)ProductType.TimeBased)
                                                                                        .Select(s => new KeyValuePair<int, string>(s, ApplicationExtensions.GetDescription((ProductType)s)));
                }
                return productTypes;
            });
        }

        /// <summary>
        /// Consume the products getting method provisioned by the service
        /// </summary>
        /// <param name="productGroupingParameters">Product identifier and its parameters.</param>
        /// <returns>Task<IEnumerable<ProductDetail>></returns>
        public Task<IEnumerable<ProductDetail>> GetProducts(ProductGroupingParameters productGroupingParameters)
        {
            return Task.Run(async () =>
            {                
                // Values are boxed to object to fit AddQueryStringParameters. ToDictionary throws
                // an ArgumentException if Parameters holds a duplicate key.
                var queryStringParameters = productGroupingParameters.Parameters.ToDictionary(k => k.Key, v => v.Value as object);
                var queryString = this.AddQueryStringParameters(queryStringParameters);

                // The ProductIdentifier enum is sent as its integer value, and the query string is
                // appended right after the trailing slash.
                var serviceResponse = await GetAsync<IEnumerable<ProductDetail>>($"Products/ProductIdentifiers/{(int)productGroupingParameters.ProductIdentifier}/{queryString}", false, consumeWidthAwait: true);
                if (serviceResponse.HasErrors)
                {
                    // The response's own exception is rethrown, so its type is kept, unlike the
                    // WebException wrapping used by the Send methods.
                    throw serviceResponse.Exception;
                }
                // This is only reached when no error was flagged. NotFound is reported as a
                // TaskCanceledException, so callers that need to tell "not found" apart must catch
                // that type.
                if (serviceResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new TaskCanceledException("Product not found.");
                }
                     return serviceResponse.Response;
            });
        }

        /// <summary>
        /// Consume the product per codes getting method provisioned by the service
        /// </summary>
        /// <param name="productGroupingParameters">Product identifier and its parameters.</param>
        /// <returns>Task<IEnumerable<ProductPerCode>></returns>
        public Task<IEnumerable<ProductPerCode>> GetProductsPerCodes(ProductGroupingParameters productGroupingParameters)
        {
            return Task.Run(async () =>
            {                
                var queryStringParameters = productGroupingParameters.Parameters.ToDictionary(k => k.Key, v => v.Value as object);
                var queryString = this.AddQueryStringParameters(queryStringParameters);

                // Same route shape as GetProducts, but there is no NotFound check, so a NotFound
                // reply returns whatever Response holds.
                var serviceResponse = await GetAsync<IEnumerable<ProductPerCode>>($"PerCodes/ProductIdentifiers/{(int)productGroupingParameters.ProductIdentifier}/{queryString}", false, consumeWidthAwait: true);
                if (serviceResponse.HasErrors)
                {
                    throw serviceResponse.Exception;
                }
                return serviceResponse.Response;
            });
        }

        /// <summary>
        /// Consume the label requests printing method provisioned by the service
        /// </summary>
        /// <param name="userID">User Id.</param>
        /// <param name="printingMode">Printing Mode.</param>
        /// <param name="labelRequests">List<LabelRequest></param>
        /// <returns>Task<List<LabelsRequestResult>></returns>
        public async Task<List<LabelsRequestResult>> PrintLabelRequests(int userID, int printingMode, List<LabelRequest> labelRequests)
        {
            // printingMode is sent as a route segment, so userID 5 and mode 2 give 5, 2,
            // PrintLabelRequests.
            var operation = new[] { $"{userID}", $"{printingMode}", "PrintLabelRequests" };
            var svrResponse = await this.PostAsync<List<LabelsRequestResult>, List<LabelRequest>>(labelRequests, operation);
            if (svrResponse.HasErrors)
            {
                throw new System.Net.WebException(svrResponse.Exception.Message);
            }
            return svrResponse.Response;
        }

        public async Task<bool> IsProcessPriceChangesAvailable()
        {
            // Uses the same HEAD probe pattern as CanSendNullSupplier, with the same flag value.
            var svrResponse = await HeadAsync("/IsProcessPriceChangesAvailable", true);
            return svrResponse.Response;
        }

        public async Task<bool> ProcessPriceChanges(List<PriceChange> priceChanges, int userID, int branchID)
        {
            // Segments are ProcessPriceChanges followed by the name/value pairs for userID and
            // branchID. The price changes themselves go in the POST body.
            var operation = new[] { "ProcessPriceChanges", "userID", $"{userID}", "branchID", $"{branchID}" };

            var svrResponse = await this.PostAsync<bool, List<PriceChange>>(priceChanges, operation);
            // Errors are reported the same way as in the label and purchase senders, as a
            // WebException carrying only the message.
            if (svrResponse.HasErrors)
            {
                throw new System.Net.WebException(svrResponse.Exception.Message);
            }
            return svrResponse.Response;
        }
    }
}
