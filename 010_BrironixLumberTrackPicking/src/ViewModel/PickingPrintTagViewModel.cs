/*
 * Sends a print request for one tag as soon as the view model is constructed. The tag number,
 * location and optional printer id are serialized to JSON and posted to the print endpoint, and
 * the outcome is turned into ResultMessage.
 */
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PrintTag;
using Brironix.LumberTrack.Picking.Model.JSON.PrintTag;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/PrintTag")]
    public class PickingPrintTagViewModel : BaseViewModel
    {
        public Brironix.LumberTrack.Picking.Model.JSON.PostData.PrintTag.RootPrintTagPostData RootPrintPostData
        {
            get; set;
        }

        public RootPrintTag RootSetPrintTag
        {
            get; set;
        }

        public string ResultMessage
        {
            get; set;
        }

        /// <summary>
        /// Construction blocks on the POST. Because SetPrintTagInfo catches nothing, a failed
        /// request surfaces here as an AggregateException from .Result.
        /// </summary>
        public PickingPrintTagViewModel(string tagnum, string loc, string printerid = null)
        {
            RootPrintPostData = new RootPrintTagPostData();
            RootPrintPostData.tagnum = tagnum;
            RootPrintPostData.loc = loc;
            RootPrintPostData.printerid = printerid;

            string json = JsonConvert.SerializeObject(RootPrintPostData);

            RootSetPrintTag = SetPrintTagInfo(json).Result;

            // When the server returns several errors, only the first one's message is shown; an
            // empty errors list is treated as success.
            if (RootSetPrintTag.errors.Count > 0)
            {
                this.ResultMessage = RootSetPrintTag.errors[0]._errorMsg;
            }
            else
            {
                this.ResultMessage = "Tag successfully printed.";
            }

        }

        /// <summary>
        /// Runs the POST on a worker thread against the Uri from BaseViewModel and returns the
        /// parsed response.
        /// </summary>
        private Task<RootPrintTag> SetPrintTagInfo(string postData)
        {
            return Task.Run<RootPrintTag>(async () =>
            {
                RootPrintTag _return = new RootPrintTag();

                using (HttpRequest request = new HttpRequest(this.Uri))
                {
                    _return = await request.PostAsync<RootPrintTag>(postData);
                }

                return _return;
            });
        }
    }
}
