/*
 * Posts a work-order number and a tag number as JSON to this view model's Uri and keeps the parsed
 * reply in RootConsumptionEnterTag. The constructor performs the whole exchange: it blocks on
 * GetEnterTagResult, then copies the first reply error, if there is one, into RootMessage.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/WorkOrders/Consumption/MobileTags")]
    public class ConsumptionInsertTagViewModel : BaseViewModel
    {
        public int WorkOrderNum { get; set; }
        public string TagNumber { get; set; }
        public RootConsumptionEnterTag RootConsumptionEnterTag { get; set; }
        public string RootMessage { get; set; }

        public ConsumptionInsertTagViewModel(int WO, string tag)
        {
            WorkOrderNum = WO;
            TagNumber = tag;
            // .Result blocks until the post finishes, and a failure reaches the caller wrapped in
            // an AggregateException.
            RootConsumptionEnterTag = GetEnterTagResult().Result;
            if (RootConsumptionEnterTag.errors.Any())
                RootMessage = RootConsumptionEnterTag.errors[0]._errorMsg;
        }

        System.Threading.Tasks.Task<RootConsumptionEnterTag> GetEnterTagResult()
        {
            var postData = JsonConvert.SerializeObject(new RootEnterTagPostData
            {
                rwonum = WorkOrderNum, 
                tagnum = TagNumber
            });

            // The post runs inside Task.Run, so its await resumes on a pool thread rather than on
            // the context of the blocked constructor.
            return System.Threading.Tasks.Task.Run(async () =>
            {
                var result = new RootConsumptionEnterTag();
                using (var request = new HttpRequest(Uri, null))
                {
                    result = await request.PostAsync<RootConsumptionEnterTag>(postData);
                }
                return result;
            });
        }
    }
}
