using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;

using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.Model.JSON.PostData;
using System.ComponentModel;
using RootSaveObjects = Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Requests go to this relative path; the base view model resolves it into Uri for each
    /// HttpRequest.
    /// </summary>
    [Url("web/v1/WorkOrders/StatusChange")]
    public class StatusChangeViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public string Title { get; set; }

        public double WorkOrderNum { get; set; }

        private string completeDate;

        private string completeTime;

        public string RootMessage { get; set; }

        public string ConfirmationText { get; set; }

        public RootSaveObjects.RootChangeStatus RootChangeStatus { get; set; }

        /// <summary>
        /// Stored and returned as "yyyy-MM-dd HH:mm:ss"; setting "3/4/2024 2:05 PM" stores
        /// "2024-03-04 14:05:00". The result of Convert.ToDateTime depends on the current culture,
        /// and text it cannot parse throws FormatException.
        /// </summary>
        public string CompleteDate
        {
            get
            {
                // A null backing field converts to DateTime.MinValue, so reading before any set
                // gives "0001-01-01 00:00:00".
                return Convert.ToDateTime(completeDate).ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                if (completeDate != value)
                {
                    DateTime iString = Convert.ToDateTime(value);
                    completeDate = iString.ToString("yyyy-MM-dd HH:mm:ss");
                    OnPropertyChanged("CompleteDate");
                }
            }
        }

        public string CompleteTime
        {
            get
            {
                return completeTime;
            }
            set
            {
                if (completeTime != value)
                {
                    completeTime = value;
                    OnPropertyChanged("CompleteTime");
                }
            }
        }

        public StatusChangeViewModel(double WO)
        {
            WorkOrderNum = WO;
            Title = "Status Change";
            ConfirmationText = "Are you sure you wish to complete work order " + WorkOrderNum.ToString() +" ?";
        }

        /// <summary>
        /// Runs the post on a thread-pool thread, so a caller that blocks on Result is not waiting
        /// on a continuation queued to its own context.
        /// </summary>
        private async Task<RootSaveObjects.RootChangeStatus> SetWorkOrderInfo(string postData)
        {
            return await Task.Run(async () =>
            {
                var result = new RootSaveObjects.RootChangeStatus();
                using (var request = new HttpRequest(Uri))
                {
                    result = await request.PostAsync<RootSaveObjects.RootChangeStatus>(postData);
                }
                return result;
            });

        }

        /// <summary>
        /// Blocks the calling thread until the server replies. Failures come out of Result wrapped
        /// in an AggregateException.
        /// </summary>
        public void ChangeStatus()
        {
            var rootChangeStatusPostData = new RootChangeStatusPostData();
            // Convert.ToInt32 rounds to even, so 12.5 becomes 12 and 13.5 becomes 14. Values
            // outside the int range throw OverflowException.
            rootChangeStatusPostData.rwonum = Convert.ToInt32(WorkOrderNum);
            // "C" is the status this view model sends to complete the work order.
            rootChangeStatusPostData.rwostatus = "C";
            rootChangeStatusPostData.completionDate = CompleteDate;
            rootChangeStatusPostData.allocateTagsToSO = false;
            rootChangeStatusPostData.stopCheckCosts = true;
            rootChangeStatusPostData.validateOnly = false;

            string postData = Newtonsoft.Json.JsonConvert.SerializeObject(rootChangeStatusPostData);
            RootChangeStatus = SetWorkOrderInfo(postData).Result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
