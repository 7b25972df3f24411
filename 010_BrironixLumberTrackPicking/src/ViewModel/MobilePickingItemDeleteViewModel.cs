/*
 * Sends an unpick request as an HTTP DELETE during construction, with the shipment and tag numbers
 * carried as the shpnum and tagnum query values, and keeps the reply and its first error message.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobilePickingItems")]
    public class MobilePickingItemDeleteViewModel : BaseViewModel
    {
        public RootMobilePickingItem RootMobilePickingItem { get; set; }

        [QueryString("shpnum")]
        public string ShipmentNum { get; set; }

        [QueryString("tagnum")]
        public string TagNum { get; set; }
        public string RootMessage { get; set; }
        public MobilePickingItemDeleteViewModel(string shpnum,string tagnum)
        {
            ShipmentNum = shpnum;
            TagNum = tagnum;
            
            // Both numbers are set first so the request built from Uri carries them; Result blocks
            // until the delete finishes. With no errors in the reply, RootMessage stays null.
            RootMobilePickingItem = Unpicking().Result;
            if (RootMobilePickingItem.errors.Any())
            {
                RootMessage = RootMobilePickingItem.errors[0]._errorMsg;
            }
        }
        
        /// <summary>
        /// Same pattern as the setup fetch: one DELETE run inside Task.Run, with the request
        /// disposed after the awaited reply arrives.
        /// </summary>
        private Task<RootMobilePickingItem> Unpicking()
        {
            var task = Task.Run(async () => {

                var mobilepickingitem = new RootMobilePickingItem();
                using (var httpRequest = new HttpRequest(Uri, null))
                {
                    mobilepickingitem = await httpRequest.DeleteAsync<RootMobilePickingItem>();
                }
                return mobilepickingitem;
            });
            return task;
        }

    }
}
