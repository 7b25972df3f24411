/*
 * Sends stock receipts and works with stock transfers through the "StockReceipt" controller. Each
 * call runs inside Task.Run. The receipt goes out as a POST with branch and user in the parameter
 * dictionary. Transfer search and completion address the "Transfer" action through ordered string
 * segments, and any non-OK status throws an InvalidOperationException. StockTransferFunctionality
 * is a HEAD probe on the same action and returns its boolean Response.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices.Android.Services.Rest_Services
{
    public class StockReceiptServiceClient : RestServiceClient, IStockReceiptService
    {
        protected override string ControllerName { get { return "StockReceipt"; } }
        /// <summary>
        /// Sends the stock receipt.
        /// </summary>
        /// <param name="branchID">Branch of the receipt.</param>
        /// <param name="userID">Sending user ID.</param>
        /// <param name="stockReceipt">The stock receipt.</param>
        /// <returns></returns>
        public Task<StockReceiptCreationResult> SendStockReceipt(int branchID, int userID, StockReceiptWithLines stockReceipt)
        {
            return Task.Run(async () =>
            {
                var queryStringParameters = new Dictionary<string, object>();
                // The IDs are added as ints rather than strings, unlike most callers.
                // Dictionary.Add would throw on a repeated key.
                queryStringParameters.Add("branchID", branchID);
                queryStringParameters.Add("userID", userID);

                var stockReceiptResult = await this.PostAsync<StockReceiptCreationResult, StockReceiptWithLines>(stockReceipt, queryStringParameters);
                // Any status other than OK throws, carrying the message of the exception captured
                // in the service response.
                if(stockReceiptResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new InvalidOperationException(stockReceiptResult.Exception.Message);
                }

                return stockReceiptResult.Response;
            });
        }

        public Task<bool> StockTransferFunctionality()
        {
            return Task.Run(async () =>
            {
                // The HEAD result's boolean Response is returned as-is, with no status check.
                var headStockTransferFunctionalityResult = await HeadAsync(controllerAction: "Transfer", isSingleParameter: true);
                return headStockTransferFunctionalityResult.Response;
            });
        }

        public Task<StockTransferWithLines> SearchStockTransfer(int toBranchId, int stockTransferNumber, bool withLines = true, bool includeSerializedProducts = true)
        {
            return Task.Run(async () =>
            {
                // The segment order matters. For branch 3, transfer 42 and default flags, the
                // segments are {"Transfer","3","42","TRUE","True"}: withLines is upper-cased and
                // includeSerializedProducts is not.
                ServiceResponse <StockTransferWithLines> stockTransferResult = await GetAsync<StockTransferWithLines>(new[] { "Transfer", toBranchId.ToString(), stockTransferNumber.ToString(), withLines.ToString().ToUpper(), includeSerializedProducts.ToString() }, suppressInformation: false);
                if (stockTransferResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new InvalidOperationException();
                }
                return stockTransferResult.Response;
            });

        }

        public Task<StockTransfer> CompleteStockTransfer(int userID, StockTransfer stockTransfer)
        {
            return Task.Run(async () =>
            {
                // Puts the transfer as the body and as the expected response type. The segments
                // are "Transfer", the user ID and two fixed "False" strings.
                ServiceResponse<StockTransfer> stockTransferResult = await PutAsync<StockTransfer, StockTransfer>(stockTransfer, new[] { "Transfer", userID.ToString(), false.ToString(), false.ToString() });
                if (stockTransferResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new InvalidOperationException(stockTransferResult.Exception.Message);
                }
                return stockTransferResult.Response;
            });
        }
    }
}
