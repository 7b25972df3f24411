/*
 * Saves a shipment weight during construction. The single Shipment is wrapped in a Shipments
 * container and serialized, then posted synchronously through SetShipmentWeight. ResultMessage
 * reports either the first error or success, and RootSaveWeight keeps the reply.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentWeight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments")]
    public class SaveShipmentWeightViewModel : BaseViewModel
    {
        public RootWeightPostData RootWeightPostData { get; set; }

        public RootSaveWeight RootSaveWeight { get; set; }

        public string ResultMessage { get; set; }
        
        public SaveShipmentWeightViewModel(Model.JSON.PostData.ShipmentWeight.Shipment shp)
        {
            RootWeightPostData = new RootWeightPostData();
            RootWeightPostData.Shipments = new Shipments();
            RootWeightPostData.Shipments.Shipment = new List<Shipment>();
            RootWeightPostData.Shipments.Shipment.Add(shp);

            string postData = JsonConvert.SerializeObject(RootWeightPostData);

            RootSaveWeight = SetShipmentWeight(postData).Result;

            // errors is read without a null check, so the reply must carry an errors list, even an
            // empty one. Only the first message is shown.
            if (RootSaveWeight.errors.Count > 0)
            {
                ResultMessage = RootSaveWeight.errors[0]._errorMsg;
                return;
            }

            ResultMessage = "Weight successfully saved.";
        }


        /// <summary>
        /// Runs the post in Task.Run so the constructor can block on .Result. The HTTP object is
        /// disposed before the reply is returned.
        /// </summary>
        private Task<RootSaveWeight> SetShipmentWeight(string postData)
        {
            return Task.Run(async () =>
            {
                var result = new RootSaveWeight();
                using (var http = new HttpRequest(Uri))
                {
                    result = await http.PostAsync<RootSaveWeight>(postData);
                }

                return result;
            });
        }
    }


}
