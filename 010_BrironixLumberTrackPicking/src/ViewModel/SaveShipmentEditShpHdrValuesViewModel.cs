/*
 * Edits a shipment header during construction. The single Shipment passed in is wrapped in a
 * Shipments container and serialized, then posted synchronously through SetShpInfo. ResultMessage
 * is set to the first error's text or to a success message, and RootShpEdit keeps the full reply.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr.PostData;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Sales/Shipment")]
    public class SaveShipmentEditShpHdrValuesViewModel : BaseViewModel
    {
        public RootShipmentEditShpHdrResult RootShpEdit { get; set; }
        public RootSaveShpHdrPostData RootSaveShpHdrPostData { get; set; }

        public string ResultMessage { get; set; }
     
        public SaveShipmentEditShpHdrValuesViewModel(Model.JSON.PostData.ShipmentEditShpHdr.PostData.Shipment Shp)
        {
            RootSaveShpHdrPostData = new RootSaveShpHdrPostData();
            RootSaveShpHdrPostData.Shipments = new Shipments();
            RootSaveShpHdrPostData.Shipments.Shipment = new List<Model.JSON.PostData.ShipmentEditShpHdr.PostData.Shipment>();
            RootSaveShpHdrPostData.Shipments.Shipment.Add(Shp);

            String postData = JsonConvert.SerializeObject(RootSaveShpHdrPostData);


            RootShpEdit = SetShpInfo(postData).Result;

            // The null-conditional makes a null errors list compare as not greater than zero, so a
            // reply without errors counts as success.
            if (RootShpEdit.errors?.Count > 0)
            {
                Error err = new Error();
                // Each error entry is turned back into text with ToString and parsed as Error.
                // This only works when that text is JSON in Error's shape. Only the first error is
                // reported.
                err = JsonConvert.DeserializeObject<Error>(RootShpEdit.errors[0].ToString());
                ResultMessage = err._errorMsg;
                return;
            }

            ResultMessage = "Shipment successfully edited.";

        }

        /// <summary>
        /// Runs the post inside Task.Run, so the constructor's .Result waits on a thread-pool task.
        /// The HTTP object is disposed before the parsed reply is returned.
        /// </summary>
        private Task<RootShipmentEditShpHdrResult> SetShpInfo(string postData)
        {
            return Task.Run(async () =>
            {
                var result = new RootShipmentEditShpHdrResult();
                using (var http = new HttpRequest(Uri))
                {
                    result = await http.PostAsync<RootShipmentEditShpHdrResult>(postData);
                }

                return result;
            });
        }
     
    }
}
