/*
 * Posts one truck inspection from within the constructor. It wraps the inspection in the root and
 * list structure the service expects, serializes it, and blocks until the reply arrives.
 * ResultMessage is then set from the first returned error, or to a success text when there are
 * none.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.TruckInspection;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.TruckInspection;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/TruckInspection")]
    public class SaveInspectionInfoViewModel : BaseViewModel
    {
        public RootInspectionPostData RootInspectionPostData { get; set; }
        public RootSaveInspectionInfo RootSaveInsp { get; set; }
        public string ResultMessage { get; set; }  

        public SaveInspectionInfoViewModel(Model.JSON.TruckInspection.TruckInspection insp)
        {
            // The posted list always holds exactly the single inspection passed in.
            RootInspectionPostData = new RootInspectionPostData();
            RootInspectionPostData.TruckInspections = new Model.JSON.TruckInspection.TruckInspections();
            RootInspectionPostData.TruckInspections.TruckInspection = new List<Model.JSON.TruckInspection.TruckInspection>();
            RootInspectionPostData.TruckInspections.TruckInspection.Add(insp);

            string postData=Newtonsoft.Json.JsonConvert.SerializeObject(RootInspectionPostData);
            // Reading .Result blocks construction until the POST finishes. A failed request throws
            // out of the constructor as an AggregateException.
            RootSaveInsp=SetInspectionInfo(postData).Result;
            // errors must not be null. Only the first error message is kept, even when several are
            // returned.
            if (RootSaveInsp.errors.Count > 0)
                ResultMessage = RootSaveInsp.errors[0]._errorMsg;
            else
                ResultMessage = "Inspection successfully added.";
        }

        //Post
        private Task<RootSaveInspectionInfo> SetInspectionInfo(string postData)
        {
            // Runs the async POST on a thread-pool thread so the constructor can wait on it
            // synchronously. The request is disposed after its reply is read.
            return Task.Run(async () =>
            {
                RootSaveInspectionInfo response = new RootSaveInspectionInfo();
                using (var request = new HttpRequest(this.Uri, null))
                {
                    response = await request.PostAsync<RootSaveInspectionInfo>(postData);
                }
                return response;
            });
        }
    }
}
