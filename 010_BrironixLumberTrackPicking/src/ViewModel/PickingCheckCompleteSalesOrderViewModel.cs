/*
 * Asks the server whether the sales orders on a shipment can be completed, and turns the answer
 * into IsCompleted plus an optional RootMessage, all inside the constructor. GetCheckInfo runs the
 * GET on the thread pool and maps any exception to null. The constructor blocks on that task, then
 * checks in order: a null result, server errors, an empty answer list, and finally the first
 * answer's completeOrders text. PickingChangeStatusViewModel creates one of these only to read
 * IsCompleted.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentStatus;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/CheckCompleteSalesOrder")]
    public class PickingCheckCompleteSalesOrderViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootGetCheckCompleteSalesOrder RootCheckComplete { get; set; }

        public string RootMessage { get; set; }

        public bool IsCompleted { get; set; }

        [QueryString("shpnum")]
        public string ShipmentNumber { get; set; }

        [QueryString("shpstatus")]
        public string Status { get; set; }

        public PickingCheckCompleteSalesOrderViewModel(string shpNum, string status)
        {
            ShipmentNumber = shpNum;

            Status = status;

            // This call blocks until the check finishes, and because GetCheckInfo swallows
            // exceptions, failures arrive here as null rather than being thrown.
            RootCheckComplete = GetCheckInfo().Result;

            if (RootCheckComplete == null)
            {
                RootMessage = "An error occurred at server. Please verify.";
            }
            else if (RootCheckComplete.errors.Any())
            {
                RootMessage = RootCheckComplete.errors.FirstOrDefault()._errorMsg;
            }
            else
            {
                if (RootCheckComplete.CheckCompleteSalesOrder.CompleteSalesOrder.Any())
                {
                    // The comparison ignores case, so "yes" becomes "YES" and sets IsCompleted.
                    // Any text other than yes or no leaves IsCompleted at its default false and
                    // RootMessage unset.
                    if (RootCheckComplete.CheckCompleteSalesOrder.CompleteSalesOrder.FirstOrDefault().completeOrders.ToUpper() == "YES")
                    {
                        IsCompleted = true;
                    }
                    else if(RootCheckComplete.CheckCompleteSalesOrder.CompleteSalesOrder.FirstOrDefault().completeOrders.ToUpper() == "NO")
                    {
                        IsCompleted = false;
                    }
                }
                else
                {
                    // An empty answer list leaves IsCompleted false, so callers see the same
                    // result as a "NO" answer, but with this message set.
                    RootMessage = "No value retrieved from service. Please verify";
                }
            }

        }

        public Task<RootGetCheckCompleteSalesOrder> GetCheckInfo()
        {
			return Task.Run(async () => {
				RootGetCheckCompleteSalesOrder check = new RootGetCheckCompleteSalesOrder();
				try
				{
					using var Api = new HttpRequest(Uri);

                    // A null response is kept as it is, and the constructor reports it as a server
                    // error.
                    check = await Api.GetAsync<RootGetCheckCompleteSalesOrder>();
				}
				catch
				{
					// Any failure, including a failure while constructing the request, becomes
					// null.
					check = null;
				}

                return check;
			});
        }

		public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
