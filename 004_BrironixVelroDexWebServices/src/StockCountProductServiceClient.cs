using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.StockVerification;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.WebServices.Objects;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// Client for the stock count product endpoints; every relative path or operation list is
    /// resolved against the "StockCountProduct" controller by the base class.
    /// </summary>
    public class StockCountProductServiceClient : RestServiceClient, IStockCountProductService
    {
        protected override string ControllerName => "StockCountProduct";

        /// <summary>
        /// Consume the product searching method provisioned by the service
        /// </summary>
        /// <param name="branchId">Branch Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="searchText">Search Text</param>
        /// <return>An Observable Collection of type enumeration Product</return>
        public Task<ObservableCollection<Product>> GetProductsForStockAdjustment(int branchId, int userId, string searchText)
        {
            // The four searches run in parallel, but their results are read in the fixed order
            // they were added, so the earlier search types win over later ones.
            return Task.Run(() =>
            {
                ObservableCollection<Product> products = new ObservableCollection<Product>();

                // Create the Task list to execute the tasks in asinc mode.
                List<Task<ObservableCollection<Product>>> queryTasks = new List<Task<ObservableCollection<Product>>>();
                // Order matters: product code first, then manufacturer code, then barcode, then
                // the broad search over all fields.
                queryTasks.Add(GetProductsByProductCode(branchId, userId, searchText));
                queryTasks.Add(GetProductsByManufacturerCode(branchId, userId, searchText));
                queryTasks.Add(GetProductsByBarCode(branchId, userId, searchText));
                queryTasks.Add(GetAllProductsSearch(branchId, userId, searchText));
                // WhenAll keeps the results in the order the tasks were added, not in completion
                // order.
                var priorityTask = Task.WhenAll(queryTasks);

                try
                {
                    // Reading Result blocks this worker thread until all four searches finish; if
                    // any of them fails, an AggregateException is thrown here.
                    foreach (var resultProducts in priorityTask.Result)
                    {
                        if (resultProducts != null)
                        {
                            // A single match is copied into the local collection and ends the
                            // loop, so later searches are ignored even if they found more.
                            if (resultProducts.Count == 1)
                            {
                                products.Add(resultProducts[0]);
                                // Stop at the first search that returned something, so a more
                                // specific search is never mixed with a broader one.
                                break;
                            }
                            else if (resultProducts.Count > 1)
                            {
                                // Two or more matches from one search replace the local collection
                                // with that search's own collection; they are not merged.
                                products = resultProducts;
                                break;
                            }
                        }
                    }
                }
                catch (AggregateException aggEx)
                {
                    // For the scenario that RemoteException was thrown of one of the tasks, but others where null (Aggregated to one exception)
                    bool onlyNullReferenceExceptions = aggEx.InnerExceptions.All(x => x is NullReferenceException);

                    // If every inner exception is a NullReferenceException, the failure is
                    // swallowed and the first search that completed with a match is used, in the
                    // same priority order as above.
                    if (!onlyNullReferenceExceptions)
                    {
                        // Rethrowing the caught variable resets its stack trace, but the inner
                        // exceptions keep their own traces.
                        throw aggEx;
                    }

                    var firstFound = queryTasks.FirstOrDefault(t => t.Status == TaskStatus.RanToCompletion && t.Result != null && t.Result.Count > 0);
                    if (firstFound != null)
                    {
                        products = firstFound.Result.Count == 1 ? new ObservableCollection<Product>(firstFound.Result) : firstFound.Result;
                    }
                }

                // An empty collection means no search found a match; it is never null.
                return products;
            });
        }

        /// <summary>
        /// Look-up uses only the partial (non-exact) product code search, not the four-way search
        /// used for stock adjustment.
        /// </summary>
        public async Task<ObservableCollection<Product>> GetProductsForLookUp(int branchId, int userId, string searchText)
        {
            return await this.GetProductsByProductCode(branchId, userId, searchText);
        }

        /// <summary>
        /// Consumes the product search by product code and returns the product with the given id
        /// </summary>
        /// <param name="branchID">Branch Id</param>
        /// <param name="userID">User Id</param>
        /// <param name="productCode">Product Code</param>
        /// <param name="productId">Product Id</param>
        /// <returns>The matching Product</returns>        
        public async Task<Product> GetProductByProductCodeAndId(int branchID, int userID, string productCode, int productId)
        {
            // Exact match only, so a product is returned only when both the code matches exactly
            // and the ProductID agrees.
            var queryStringParameters = BuildProductQueryString(userID, branchID, productCode, true, ProductSearchType.ProductCodes);
            var serviceResponse = await GetAsync<ObservableCollection<Product>>(queryStringParameters);

            // Returns null when none of the exact-code matches has the requested id.
            return serviceResponse.Response.FirstOrDefault(p => p.ProductID == productId);
        }

        /// <summary>
        /// Consumes the product search by product code
        /// </summary>
        /// <param name="branchID">Branch Id</param>
        /// <param name="userID">User Id</param>
        /// <param name="productCode">Product Code</param>
        /// <returns>An observable collection of type Product</returns>       
        public async Task<ObservableCollection<Product>> GetProductsByProductCode(int branchID, int userID, string productCode)
        {
            // Partial matching here, unlike the manufacturer and barcode searches, which use exact
            // matches.
            var queryStringParameters = BuildProductQueryString(userID, branchID, productCode, false, ProductSearchType.ProductCodes);
            var serviceResponse = await GetAsync<ObservableCollection<Product>>(queryStringParameters);

            return serviceResponse.Response;
        }

        /// <summary>
        /// Consumes the product search by manufacturer code
        /// </summary>
        /// <param name="branchID">Branch Id</param>
        /// <param name="userID">User Id</param>
        /// <param name="manufacturerCode">Manufacturer Code</param>
        /// <returns>An observable collection of type Product</returns>       
        public async Task<ObservableCollection<Product>> GetProductsByManufacturerCode(int branchID, int userID, string manufacturerCode)
        {
            var queryStringParameters = BuildProductQueryString(userID, branchID, manufacturerCode, true, ProductSearchType.ManufacturerCodes);
            var serviceResponse = await GetAsync<ObservableCollection<Product>>(queryStringParameters);

            return serviceResponse.Response;
        }

        /// <summary>
        /// Consumes the product search by bar code
        /// </summary>
        /// <param name="branchID">Branch Id</param>
        /// <param name="userID">User Id</param>
        /// <param name="barCode">Bar Code</param>
        /// <returns>An observable collection of type Product</returns>       
        public async Task<ObservableCollection<Product>> GetProductsByBarCode(int branchID, int userID, string barCode)
        {
            var queryStringParameters = BuildProductQueryString(userID, branchID, barCode, true, ProductSearchType.BarCodes);
            var serviceResponse = await GetAsync<ObservableCollection<Product>>(queryStringParameters);

            return serviceResponse.Response;
        }

        /// <summary>
        /// Consumes the product search over all product fields
        /// </summary>
        /// <param name="branchID">Branch Id</param>
        /// <param name="userID">User Id</param>
        /// <param name="productCode">Product Code</param>
        /// <returns>An observable collection of type Product</returns>       
        public async Task<ObservableCollection<Product>> GetAllProductsSearch(int branchID, int userID, string productCode)
        {
            var queryStringParameters = BuildProductQueryString(userID, branchID, productCode, false, ProductSearchType.All);
            var serviceResponse = await GetAsync<ObservableCollection<Product>>(queryStringParameters);

            return serviceResponse.Response;
        }

        /// <summary>
        /// All values are sent as strings; productCode.ToString() throws on a null code, so callers
        /// must pass a non-null search text.
        /// </summary>
        private Dictionary<string, object> BuildProductQueryString(int userID, int branchID, string productCode, bool exactMatchOnly = true, ProductSearchType searchType = ProductSearchType.All)
        {
            return new Dictionary<string, object>()
            {
                ["userID"] = userID.ToString(),
                ["branchID"] = branchID.ToString(),
                ["productCode"] = productCode.ToString(),
                ["exactMatchOnly"] = exactMatchOnly.ToString(),
                ["searchType"] = searchType.ToString()
            };
        }

        /// <summary>
        /// Sends a HEAD request to the products search route to ask whether the search exists; no
        /// product data is returned.
        /// </summary>
        public async Task<bool> IsStockProductsAvailable(int branchId, int userId, bool exactMatchOnly, bool includeSpecials, bool searchBarCodes, bool searchManufacturerCodes, bool searchProductCodes, bool searchDescriptions, string searchCriteria, bool summaryOnly)
        {
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters["branchId"] = branchId.ToString();
            queryStringParameters["userId"] = userId.ToString();
            queryStringParameters["exactMatchOnly"] = exactMatchOnly.ToString();
            queryStringParameters["includeSpecials"] = includeSpecials.ToString();
            queryStringParameters["searchBarCodes"] = searchBarCodes.ToString();
            queryStringParameters["searchManufacturerCodes"] = searchManufacturerCodes.ToString();
            queryStringParameters["searchProductCodes"] = searchProductCodes.ToString();
            queryStringParameters["searchDescriptions"] = searchDescriptions.ToString();
            // A null searchCriteria throws a NullReferenceException here before any request is
            // sent.
            queryStringParameters["searchCriteria"] = searchCriteria.ToString();
            queryStringParameters["summaryOnly"] = summaryOnly.ToString();
            
            var queryString = this.AddQueryStringParameters(queryStringParameters);
            
            // The query string is appended directly after "/Products/", so the path ends with a
            // slash followed by the query.
            var serviceResponse = await HeadAsync($"/Products/{queryString}", false);

            return serviceResponse.Response;

        }

        /// <summary>
        /// Consumes the stock count product search
        /// </summary>
        /// <param name="branchId">Branch Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="exactMatchOnly">Exact Match Only</param>
        /// <param name="includeSpecials">Include Specials</param>
        /// <param name="searchBarCodes">Search BarCodes</param>
        /// <param name="searchManufacturerCodes">Search ManufacturerCodes</param>
        /// <param name="searchProductCodes">Search ProductCodes</param>
        /// <param name="searchDescriptions">Search Descriptions</param>
        /// <param name="searchCriteria">Search Criteria</param>
        /// <param name="summaryOnly">Summary Only</param>
        /// <return>An Observable Collection of type enumeration StockProduct</return>
        public Task<ObservableCollection<StockProduct>> GetStockCountProduct(int branchId, int userId, bool exactMatchOnly, bool includeSpecials, bool searchBarCodes, bool searchManufacturerCodes, bool searchProductCodes, bool searchDescriptions, string searchCriteria, bool summaryOnly)
        {
            // The list is created outside the task, but only the task adds to it, and each call
            // gets its own list.
            var products = new List<StockProduct>();
            return Task.Run(async () =>
            {
                var queryStringParameters = new Dictionary<string, object>();
                // Values are left unconverted here, unlike IsStockProductsAvailable, so they are
                // formatted by AddQueryStringParameters.
                queryStringParameters["branchId"] = branchId;
                queryStringParameters["userId"] = userId;
                queryStringParameters["exactMatchOnly"] = exactMatchOnly;
                queryStringParameters["includeSpecials"] = includeSpecials;
                queryStringParameters["searchBarCodes"] = searchBarCodes;
                queryStringParameters["searchManufacturerCodes"] = searchManufacturerCodes;
                queryStringParameters["searchProductCodes"] = searchProductCodes;
                queryStringParameters["searchDescriptions"] = searchDescriptions;
                queryStringParameters["searchCriteria"] = searchCriteria;
                queryStringParameters["summaryOnly"] = summaryOnly;

                var queryString = this.AddQueryStringParameters(queryStringParameters);
                // The service returns StockProductService items, which are mapped onto the app's
                // StockProduct type below.
                var serviceResponse = await GetAsync<ObservableCollection<StockProductService>>($"/Products/{queryString}", false, consumeWidthAwait: false);

                // A null Response, for example after a failed call, makes this loop throw inside
                // the task.
                foreach (var productService in serviceResponse.Response)
                {
                    StockProduct product = new StockProduct
                    {
                        BranchID = branchId,
                        ProductID = productService.ProductID,
                        ProductCode = productService.ProductCode,
                        Description = productService.ProductDescription,
                        Special = productService.Special
                    };
                    products.Add(product);
                }

                return new ObservableCollection<StockProduct>(products);
            });
        }

        /// <summary>
        /// Consume the product detail getting method provisioned by the service
        /// </summary>
        /// <param name="userId">User Id.</param>
        /// <param name="branchId">Branch Id</param>
        /// <param name="productId">Product Id</param>
        /// <param name="summaryonly">Summary Only</param>
        /// <returns>Task<ProductDetail></returns>
        public Task<VelroDex.Common.Objects.ProductDetail> GetProductDetail(int userId, int branchId, int productId, bool summaryonly)
        {
            return Task.Run(async () =>
            {
                // The bool is written into the path with its default string form, "True" or
                // "False".
                string url = $"/Products/Details/{userId}/{branchId}/{productId}/{summaryonly}";
                var serviceResponse = await base.GetAsync<VelroDex.Common.Objects.ProductDetail>(url, false, consumeWidthAwait: false);
                // Service errors are turned into a VelroDexRemoteException that carries only the
                // message.
                if (serviceResponse.HasErrors)
                {
                    throw new VelroDexRemoteException(serviceResponse.Exception.Message);
                }
                return serviceResponse.Response;
            });
        }

        /// <summary>
        /// Consume the Barcode getting method by Product id provisioned by the service
        /// </summary>
        /// <param name="ProductID">Product Id.</param>
        /// <returns>Task<IEnumerable<StockCountProductBarCode>></returns>
        public Task<IEnumerable<StockCountProductBarCode>> GetBarcodes(int ProductID)
        {
            return Task.Run(async () =>
            {
                // The route segment is spelled "GeBarcodesByProductId" and has to match the server
                // route exactly as written.
                string url = $"/Products/GeBarcodesByProductId/{ProductID}";

                var serviceResponse = await base.GetAsync<IEnumerable<StockCountProductBarCode>>(url, true, consumeWidthAwait: false);
                if (serviceResponse.HasErrors)
                {
                    throw new VelroDexRemoteException(serviceResponse.Exception.Message);
                }
                else
                {
                    // A 404 on this route is reported as PlatformNotSupportedException, so callers
                    // can tell the barcode endpoint is absent from a normal failure.
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.NotFound))
                        throw new PlatformNotSupportedException();
                    else
                        return serviceResponse.Response;
                }
            });
        }

        /// <summary>
        /// Consume the Per getting method by Product id provisioned by the service
        /// </summary>
        /// <param name="ProductID">Product Id.</param>
        /// <returns>Task<IEnumerable<Per>></returns>
        public Task<IEnumerable<Per>> GetPersByProductID(int ProductID)
        {
            return Task.Run(async () =>
            {
                // Relative path with no leading slash, unlike the other routes in this class; the
                // base class decides how both forms are joined.
                string url = string.Format("Pers/{0}", ProductID);

                var serviceResponse = await base.GetAsync<IEnumerable<Per>>(url, true, consumeWidthAwait: false);

                if (serviceResponse.HasErrors)
                {
                    throw new VelroDexRemoteException(serviceResponse.Exception.Message);
                }
                else
                {
                    return serviceResponse.Response;
                }
            });
        }
                   
        public async Task<bool> PostBarcode(Common.Objects.StockCountProductBarCode productBarcode)
        {
            // The barcode is sent as the base ProductBarCode type, so only members of that type
            // are guaranteed to be serialized.
            var serviceResponse = await PostAsync<bool, Common.Objects.ProductBarCode>(productBarcode, "InsertBarcode/productBarcode", true);
            return serviceResponse.Response;
        }

        public async Task<bool> DeleteBarcode(string ProductBarcodeID)
        {
            // The id is appended unescaped, so it has to be safe to use as a path segment.
            string operation = "DeleteBarcode/" + ProductBarcodeID;

            var serviceResponse = await DeleteAsync(operation);
            return serviceResponse.Response;                        
        }

        public async Task<bool> UpdateBarcode(IEnumerable<Common.Objects.StockCountProductBarCode> productBarcodes)
        {
            // All barcodes go in one PUT; the single bool result covers the whole batch.
            var serviceResponse = await PutAsync<bool, IEnumerable<Common.Objects.ProductBarCode>>(productBarcodes, "UpdateBarcode/productBarcode", true);
            return serviceResponse.Response;
        }

        /// <summary>
        /// Checked with HEAD so the app can hide barcode maintenance when the server does not offer
        /// it.
        /// </summary>
        public async Task<bool> IsBarcodesServiceAvailable()
        {
            var serviceResponse = await HeadAsync("/BarcodeService", false);
            return serviceResponse.Response;
        }

        public Task<bool> IsBarcodeDuplicated(string barcode, int ProductID)
        {
            return Task.Run(async () =>
            {
                var queryStringParameters = new Dictionary<string, object>();
                queryStringParameters["barcode"] = barcode;
                queryStringParameters["ProductID"] = ProductID;

                var queryString = this.AddQueryStringParameters(queryStringParameters);
                // Returns true when the barcode is already in use; ProductID is sent along with
                // the barcode.
                var serviceResponse = await GetAsync<bool>("/IsBarcodeDuplicated/" + queryString, false, consumeWidthAwait: false);

                if (serviceResponse.HasErrors)
                {
                    throw new VelroDexRemoteException(serviceResponse.Exception.Message);
                }
                else
                {
                    return serviceResponse.Response;
                }
            });
        }
    }
}
