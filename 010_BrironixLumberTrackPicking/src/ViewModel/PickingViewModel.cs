/*
 * Lets the user change a shipment's status and posts the change to the server. The constructor
 * fills StatusList with six choices, each pairing a readable name with the one-letter code that
 * callers pass to ChangeStatus as the status. ChangeStatus first runs the complete-sales-order
 * check for the same shipment and status, and may ask the user whether to complete the orders. It
 * then serializes a single-shipment payload, posts it through SetShpStatus, and reduces the reply
 * to ChangeStatusMessage and ChangeStatusError. Only DateText and DateShipText raise
 * PropertyChanged.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentStatus;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/StatusChange")]
    public class PickingChangeStatusViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public ObservableCollection<StatusOptions> StatusList { get; set; }
        public string Title { get; set; }
        public int ShipmentNumber { get; set; }
        public RootShipmentStatus RootShpStatus { get; set; }
        public string ChangeStatusMessage { get; set; }
        public bool ChangeStatusError { get; set; }

        private string datetext;
        /// <summary>
        /// The setter raises PropertyChanged only when the value actually differs, so assigning the
        /// same text again sends no notification.
        /// </summary>
        public string DateText
        {
            get
            {
                return datetext;
            }
            set
            {
                if (datetext != value)
                {
                    datetext = value;
                    OnPropertyChanged("DateText");
                }
            }
        }

        private string dateshiptext;
        public string DateShipText
        {
            get
            {
                return dateshiptext;
            }
            set
            {
                if (dateshiptext != value)
                {
                    dateshiptext = value;
                    OnPropertyChanged("DateShipText");
                }
            }
        }

        public PickingChangeStatusViewModel(int Shipment)
        {
            StatusList = new ObservableCollection<StatusOptions>();
            // Option holds the code meant for shpstatus, and Description is its readable label.
            StatusList.Add(new StatusOptions { Description = "Assigned", Option = "A" });
            StatusList.Add(new StatusOptions { Description = "Picked", Option = "P" });
            StatusList.Add(new StatusOptions { Description = "Ready", Option = "R" });
            StatusList.Add(new StatusOptions { Description = "Outbound", Option = "O" });
            StatusList.Add(new StatusOptions { Description = "Delivered", Option = "D" });
            StatusList.Add(new StatusOptions { Description = "Void", Option = "V" });
            Title = "Shipment Status";
            // Both date texts start as empty strings rather than null, and since null differs from
            // empty, each setter raises one PropertyChanged here.
            DateText = string.Empty;
            DateShipText = string.Empty;
        }

        public async Task ChangeStatus(int Shp, string status, object pickedDate, object readyDate, object shpDate, object arrDate, bool silentComplete = false)
        {
            RootShipment shipment = new RootShipment();
            shipment.Shipments = new Model.JSON.PostData.ShipmentStatus.Shipments();
            shipment.Shipments.Shipment = new List<Model.JSON.PostData.ShipmentStatus.Shipment>();

            // Constructing the check view model makes a blocking server call before any prompt
            // appears. If the check fails or returns no answer, IsCompleted is false and the user
            // is not asked.
            bool IsComplete = new PickingCheckCompleteSalesOrderViewModel(Shp.ToString(), status).IsCompleted;
            bool CompleteOrders = false;

            // The user is asked only when the orders can be completed and silentComplete is false.
            // With silentComplete true, CompleteOrders stays false even when the check says the
            // orders can be completed.
            if (IsComplete && !silentComplete)
            {
                var response = await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Complete Orders on this Shipment?", "Complete Sales Order", Common.UI.Controls.MessageBoxButtons.YesNo, Application.Current.MainPage);

                if (response)
                {
                    CompleteOrders = true;
                }
                else
                {
                    CompleteOrders = false;
                }
            }
            
            // Exactly one shipment entry is sent. The four stop flags are fixed values rather than
            // caller input, and the date arguments pass through unchanged.
            shipment.Shipments.Shipment.Add(new Model.JSON.PostData.ShipmentStatus.Shipment { shpnum = Shp, shpstatus = status, pickedDate = pickedDate, readyDate = readyDate, arrDate = arrDate, shipDate = shpDate, completeOrders = CompleteOrders, stopPODMissing = false, stopZeroPrice = true, stopZeroCost = true, stopOtherTruckBookings = true });
            var postData = JsonConvert.SerializeObject(shipment);
            // Exceptions from the post are not caught here and propagate to the caller of
            // ChangeStatus.
            RootShpStatus = await SetShpStatus(postData);

            // Server errors take precedence over API messages, and only the first of each is used.
            // For example, a reply with one error and two messages produces the error text and
            // sets ChangeStatusError to true.
            if (RootShpStatus.errors.Count > 0)
            {
                ChangeStatusMessage = RootShpStatus.errors[0]._errorMsg;
                ChangeStatusError = true;
            }
            else if (RootShpStatus.ApiMessages.Messages.Count > 0)
            {
                ChangeStatusMessage = RootShpStatus.ApiMessages.Messages[0].msg;
            }
            else
            {
                ChangeStatusMessage = "Status successfully changed.";
            }
        }

        private Task<RootShipmentStatus> SetShpStatus(string postData)
        {
            // The post runs on the thread pool, and the response is returned as received, with no
            // replacement when it is null.
            return Task.Run(async () =>
            {
                RootShipmentStatus resp = new RootShipmentStatus();

                using var Api = new HttpRequest(Uri);
                    resp = await Api.PostAsync<RootShipmentStatus>(postData);
               
                return resp;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    /// <summary>
    /// Pairs a readable status name with the one-letter code used for it.
    /// </summary>
    public class StatusOptions
    {
        public string Description { get; set; }
        public string Option { get; set; }
    }
}
