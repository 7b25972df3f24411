/*
 * Posts picking data to the server and keeps the deserialized RootMobilePickingItem reply, either
 * awaited through Request or fetched while constructing. Each call opens its own HttpRequest
 * against Uri and disposes it once the reply has been read.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobilePickingItems")]
    public class MobilePickingItemPickingViewModel : BaseViewModel
    {
        public RootMobilePickingItem RootMobilePickingItem { get; set; }
        public String Title { get; set; }
        public bool Errors { get; set; }

        /// <summary>
        /// Replaces RootMobilePickingItem with the server's reply only after the post completes.
        /// </summary>
        public async Task Request(string postData)
        {
            using (var httpRequest = new HttpRequest(Uri, null))
            {
                this.RootMobilePickingItem = await httpRequest.PostAsync<RootMobilePickingItem>(postData);
            }
        }

        public MobilePickingItemPickingViewModel(RootMobilePickingItem root)
        {
            this.RootMobilePickingItem = root;
        }

        public MobilePickingItemPickingViewModel(string postData) : this(new RootMobilePickingItem())
        {
            using (var httpRequest = new HttpRequest(Uri, null))
            {
                // Result blocks the constructing thread until the post finishes, and a failure
                // surfaces as an AggregateException.
                this.RootMobilePickingItem = httpRequest.PostAsync<RootMobilePickingItem>(postData).Result;
            }
        }

        private Task<RootMobilePickingItem> PickingTag(string postData)
        {
            return Task.Run(async () =>
            {
                using (var httpRequest = new HttpRequest(Uri, null))
                {
                    return await httpRequest.PostAsync<RootMobilePickingItem>(postData);
                }
            });
        }
    }
}
