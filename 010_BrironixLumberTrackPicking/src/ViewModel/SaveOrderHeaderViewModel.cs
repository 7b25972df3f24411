/*
 * Saves one or more work order headers entirely inside the constructor, and callers read the
 * outcome from ResultOK, ResultMessage and WOnum afterwards. The constructor maps each entry to
 * the post-data shape through RefreshBindingList, wraps the list in RootOrderHeaderPostData and
 * serializes it. It then checks the first entry's location and blocks on SetWorkOrderInfo to post.
 * The reply's errors and TrnRef decide which message is set.
 */
using Brironix.LumberTrack.Picking.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/WorkOrders")]
    public class SaveOrderHeaderViewModel : BaseViewModel
    {
        public Model.JSON.PostData.RootOrderHeaderPostData OHPostData { get; set; }

        public string ResultMessage { get; set; }

        public double WOnum { get; set; }

        public bool ResultOK { get; set; }

        public Model.JSON.RootObjects.RootSaveWorkOrder RootSaveOrder { get; set; }

        public List<Model.JSON.PostData.OrderHeader> OrderHeader { get; set; }

        public List<Model.JSON.OrderHeader> OrderInfo { get; set; }

        public SaveOrderHeaderViewModel(List<Model.JSON.OrderHeader> WOInfo)
        {
            string ResultModif = string.Empty;

            OrderInfo = WOInfo;

            // This must run before the list is attached on the following lines, because it is what
            // creates OrderHeader.
            RefreshBindingList();

            OHPostData = new Model.JSON.PostData.RootOrderHeaderPostData();
            OHPostData.WorkOrders = new Model.JSON.PostData.WorkOrders();
            OHPostData.WorkOrders.OrderHeader = new List<Model.JSON.PostData.OrderHeader>();
            OHPostData.WorkOrders.OrderHeader = OrderHeader;

            String Postdata = JsonConvert.SerializeObject(OHPostData);

            #region Validation
            // Only the first entry's location is checked. An empty WOInfo list throws here because
            // there is no index 0. On failure ResultOK is false and nothing is posted.
            if (String.IsNullOrEmpty(WOInfo[0].loc))
            { 
                ResultOK = false;
                ResultMessage = "Please enter a valid Location.";
                SoundPlayer.PlayError();
                return;
            }

            #endregion

            // Blocks until the post completes. The request runs inside Task.Run, so waiting on
            // .Result waits for a thread-pool task.
            RootSaveOrder = SetWorkOrderInfo(Postdata).Result;

            if (RootSaveOrder.errors == null || RootSaveOrder.errors.Count == 0)
            {
                if (!string.IsNullOrEmpty(RootSaveOrder.TrnRef))
                {
                    // A zero rwoNum on the first entry marks a new order. For example, rwoNum 0
                    // with TrnRef "1234" gives "Work Order 1234 successfully created." and WOnum
                    // 1234. A nonzero rwoNum reports "modified" instead.
                    if (OrderInfo.FirstOrDefault().rwoNum == 0)
                    {
                        ResultModif = "created";
                    }
                    else
                    {
                        ResultModif = "modified";
                    }
                    ResultMessage = "Work Order " + RootSaveOrder.TrnRef + " successfully " + ResultModif + ".";
                    WOnum = Convert.ToDouble(RootSaveOrder.TrnRef);
                    ResultOK = true;
                    return;                    
                }
            }

            ResultOK = false;
            // Reached when errors is null or empty with no TrnRef too, in which case a general
            // message is shown.
            ResultMessage = (RootSaveOrder.errors == null || RootSaveOrder.errors.Count == 0) ? "Work Order could not be saved." : RootSaveOrder.errors[0]._errorMsg;
           
        }

        /// <summary>
        /// Builds a fresh OrderHeader list from OrderInfo each time it is called. Null or empty
        /// strings become "" so the JSON carries empty strings rather than nulls. Numeric and date
        /// fields are copied unchanged.
        /// </summary>
        private void RefreshBindingList()
        {
            OrderHeader = new List<Model.JSON.PostData.OrderHeader>();
            foreach (var ohs in OrderInfo)
            {
                OrderHeader.Add(new Model.JSON.PostData.OrderHeader
                {
                    rwonum = ohs.rwoNum,
                    loc = String.IsNullOrEmpty(ohs.loc) ? "" : ohs.loc,
                    mfgref = string.IsNullOrEmpty(ohs.mfgRef) ? "": ohs.mfgRef, 

                    requireddate = ohs.requiredDate,
                    machinecenter = String.IsNullOrEmpty(ohs.machineCenter) ? "" : ohs.machineCenter,
                    rworunnumber = ohs.rwoRunNumber,
                    proddate = ohs.prodDate,
                    ordnum = ohs.ordNum,
                    rwocust = String.IsNullOrEmpty(ohs.rwoCust) ? "": ohs.rwoCust,
                    rwovendor = String.IsNullOrEmpty(ohs.rwoVendor) ? "":ohs.rwoVendor,
                    shift = String.IsNullOrEmpty(ohs.shift) ? "":ohs.shift
                    
                });
            }
        }
      
        /// <summary>
        /// Posts the serialized headers to Uri and returns the parsed RootSaveWorkOrder. The HTTP
        /// object is disposed before the result is returned.
        /// </summary>
        private Task<Model.JSON.RootObjects.RootSaveWorkOrder> SetWorkOrderInfo(string postData)
        {
            return Task.Run(async () =>
            {
                var result = new Model.JSON.RootObjects.RootSaveWorkOrder();
                using (var http = new HttpRequest(Uri))
                {
                    result = await http.PostAsync<Model.JSON.RootObjects.RootSaveWorkOrder>(postData);
                }

                return result;
            });
        }
    }
}
