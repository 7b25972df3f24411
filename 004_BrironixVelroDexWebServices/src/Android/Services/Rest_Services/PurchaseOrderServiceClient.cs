/*
 * Looks up a purchase order by branch and number through the REST client base class, always asking
 * for serialized products and optionally for the order lines. The work runs on the thread pool
 * through Task.Run. A NotFound status becomes an InvalidOperationException; any other status
 * returns whatever Response holds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices.Android.Services.Rest_Services
{
    public class PurchaseOrderServiceClient : RestServiceClient, IPurchaseOrderService
    {
        protected override string ControllerName { get { return "PurchaseOrder"; } }

        /// <summary>
        /// Search the purchase order
        /// </summary>
        /// <param name="branchID"></param>
        /// <param name="purchaseOrderNumber"></param>
        /// <returns></returns>
        public Task<PurchaseOrderWithLines> SearchPurchaseOrder(int branchID, int purchaseOrderNumber, bool withLines = true)
        {
            return Task.Run(async () =>
            {
                var queryStringParameters = new Dictionary<string, object>();
                queryStringParameters["branchID"] = branchID.ToString();
                queryStringParameters["purchaseOrderNumber"] = purchaseOrderNumber.ToString();
                // Booleans are upper-cased here, so true goes out as "TRUE", while
                // includeSerializedProducts on the next line goes out as "True".
                queryStringParameters["withLines"] = withLines.ToString().ToUpper();
                queryStringParameters["includeSerializedProducts"] = true.ToString();//Hardcode here to include SerNos

                var serviceResponse = await GetAsync<PurchaseOrderWithLines>(queryStringParameters, suppressInformation: false);
                // Only NotFound is turned into an exception, and that exception carries no
                // message.
                if (serviceResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    //Trigger the error
                    throw new InvalidOperationException();
                }
                return serviceResponse.Response;
            });
        }
    }
}
