/*
 * Fetches product price records for a product code, scoped by branch and user, as an observable
 * collection. It uses a single GET through the REST client base class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices.Android.Services.Rest_Services
{
    public class StockCountPriceServiceClient : RestServiceClient,IStockCountPriceService
    {
        protected override string ControllerName { get { return "StockCountPrice"; } }
        public async Task<ObservableCollection<Product>> GetProductPrice(int branchID, int userID, string productCode)
        {
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters["userID"] = userID.ToString();
            queryStringParameters["branchID"] = branchID.ToString();
            queryStringParameters["productCode"] = productCode.ToString();

            var stockCountPriceResult = await this.GetAsync<ObservableCollection<Product>>(queryStringParameters, suppressInformation: false);
            // StatusCode is not checked, so a failed call returns whatever Response holds instead
            // of throwing.
            return stockCountPriceResult.Response;
        }
    }
}
