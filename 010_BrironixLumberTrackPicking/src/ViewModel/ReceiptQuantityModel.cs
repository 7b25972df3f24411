/*
 * Serializes a purchase-order receiving record to JSON when constructed, and offers an
 * asynchronous post that sends a JSON string to the receipt endpoint. The reply is deserialized as
 * RootSaveReceiving.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurchaseOrders;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/PurchaseOrders/Receipt/Items")]
    public class ReceiptQuantityModel : BaseViewModel
    {
        public string PostData { get; set; }
        public ReceiptQuantityModel(Model.JSON.PostData.PurchaseOrders.Receiving rcv)
        {
            PostData = JsonConvert.SerializeObject(rcv);
        }

        /// <summary>
        /// The body sent is the postData argument, not the PostData property, so callers pass the
        /// JSON they want. The HTTP object is disposed before the parsed reply is returned.
        /// </summary>
        public Task<RootSaveReceiving> PostQuantity(string postData)
        {
            return Task.Run(async () =>
            {
                var result = new RootSaveReceiving();
                using (var http = new HttpRequest(Uri))
                {
                    result = await http.PostAsync<RootSaveReceiving>(postData);
                }

                return result;
            });


        }
    }
}
