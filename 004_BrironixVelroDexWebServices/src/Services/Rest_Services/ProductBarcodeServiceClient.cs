/*
 * Reads product barcodes through the "ProductBarcode" controller. It fetches by stock count, by
 * order, or a Per by barcode, and has a HEAD availability probe. The stock count lookup runs
 * inside HandleWebTrackCompatibility and blocks on a HEAD-then-GET call. It then stamps the stock
 * count ID onto each returned barcode and fills PerID from its Per. Finally it rebuilds the
 * response with the adjusted list and casts it back to the typed ServiceResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices.Services.Rest_Services
{
    public class ProductBarcodeServiceClient : RestServiceClient, IProductBarcodeService
    {
        protected override string ControllerName { get { return "ProductBarcode"; } }
        /// <summary>
        /// This method will say if this service is available or not.
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<bool>> IsThisServiceAvailable()
        {
            return await HeadAsync();
        }

        /// <summary>
        /// This method will call the servcice getProductBarcodeByStockCountID
        /// return  a list with all different product barcodes for a
        /// single StockCountProduct list.
        /// </summary>
        [WebTrackVersionCompat(WebTrackCompatibilityVersions.ProductBarcodeByStockCountID)]
        public async Task<ServiceResponse<IEnumerable<StockCountProductBarCode>>> GetProductBarcodeByStockCountID(int stockCountID)
        {
            // The lambda is synchronous, and methodName is passed as a literal string that matches
            // this method.
            return await HandleWebTrackCompatibility(this, delegate()
            {
                // The stock count ID goes out in a hand-built "?StockCountID=n" string, for
                // example "?StockCountID=15".
                var parameters = string.Format("?StockCountID={0}", stockCountID);
                // Result blocks the current thread until the HEAD-then-GET task finishes.
                var returnResult = HeadThenGetAsync<IEnumerable<StockCountProductBarCode>>(parameters).Result;

                var productBarcodes = returnResult.Response;
                SetStockCountID(stockCountID, ref productBarcodes);

                // The response is cloned through IServiceResponse, loaded with the adjusted list
                // and then cast back. This keeps the original status data with the changed
                // barcodes.
                var newResult = ((IServiceResponse)returnResult).Clone();
                newResult.LoadResponse(productBarcodes);

                return (ServiceResponse<IEnumerable<StockCountProductBarCode>>)newResult;
            }, methodName: "GetProductBarcodeByStockCountID");
        }

        /// <summary>
        /// Does nothing for a null or empty sequence. The ref parameter is never reassigned, so
        /// only the items themselves change.
        /// </summary>
        private static void SetStockCountID(int stockCountID, ref IEnumerable<StockCountProductBarCode> productBarcodes)
        {
            if (productBarcodes != null && productBarcodes.Any())
            {
                foreach (var item in productBarcodes)
                {
                    // Example: an item whose Per has PerID 7 gets StockCountID set and PerID 7; an
                    // item with no Per keeps its existing PerID.
                    item.StockCountID = stockCountID;
                    ((ProductBarCode)item).PerID = item.Per != null ? (int?)item.Per.PerID : ((ProductBarCode)item).PerID;
                }
            }
        }

        /// <summary>
        /// This method will call the servcice GetProductBarcodeByOrderID
        /// return  a list with all different product barcodes for a
        /// single productOrderLines list.
        /// </summary>
        public async Task<ServiceResponse<IEnumerable<OrderLineBarCode>>> GetProductBarcodeByOrderID(int orderID)
        {
            // The segments are "Orders" and the order ID. The second argument is false, with no
            // status handling here.
            return await GetAsync< IEnumerable<OrderLineBarCode>>(new[] { "Orders", orderID.ToString() }, false);
        }

        [WebTrackVersionCompat(WebTrackCompatibilityVersions.PerByProductBarcode)]
        public async Task<ServiceResponse<Per>> GetPerByProductBarcode(string productBarcode)
        {
            // The barcode is passed as a raw segment after "GetPerByProductBarcode". ToString on a
            // string returns the same text.
            return await GetAsync<Per>(new[] { "GetPerByProductBarcode", productBarcode.ToString() }, false);
        }
    }
}
