/*
 * Loads carrier shipment orders for a check-in/out list and turns a scanned number into one
 * selected order. The constructor blocks on a web fetch of the order root; if the fetch reports an
 * error, it keeps the first error message and shows an empty list. GetScannedValue runs on a
 * background task and stores the scanned shipment number and the parsed order number in fields. It
 * then queries a CarrierAdvancedSearchViewModel by shipment number, and queries again by order
 * number when nothing was selected. SelectShipmentOrder reads those fields to set selectedOrder,
 * so they must be assigned before each lookup runs.
 */
using System.ComponentModel;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Utils;


namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobileOrders")]
    public class CarrierMobileOrdersViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public ShipmentOrder selectedOrder { get; set; }
        public ShipmentOrder SelectedShipment { get; set; }
        public bool ShipmentFound { get; set; }
        public bool searchFromCarrierInfo { get; set; }
        public RootShipmentOrder RootShipmentOrder { get; set; }


        /// <summary>
        /// Shared between GetScannedValue, which writes them, and SelectShipmentOrder, which
        /// filters on them.
        /// </summary>
        double shipmentNumber = 0;
        double orderNumber = 0;

        public ObservableCollection<ShipmentOrder> ShipmentOrders
        {
            get
            {
                // Each read builds a new collection sorted by shpnum, so changes to the returned
                // collection do not reach the stored list.
                return new ObservableCollection<ShipmentOrder>(RootShipmentOrder.ShipmentOrders.ShipmentOrder.OrderBy(item => item.shpnum).ToList());
            }
            set
            {
                // The comparison is against the stored, unsorted list, so a value that differs
                // only in order still counts as a change and raises the notification.
                if (value == null || !RootShipmentOrder.ShipmentOrders.ShipmentOrder.SequenceEqual(value))
                {
                    RootShipmentOrder.ShipmentOrders.ShipmentOrder = value ?? new ObservableCollection<ShipmentOrder>(); // a cleared list is kept empty
                    OnPropertyChanged("ShipmentOrders");
                }
            }
        }

        public ObservableCollection<string> Carriers { get; set; }

        string status;

        [QueryString("shpstatus")]
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        CarrierAdvancedSearchViewModel carrierModel;

        public int ShipmentNum { get; set; }

        public string Title { get; set; }
        public string ResultMessage { get; set; }

        public CarrierMobileOrdersViewModel()
        {
            Title = "Carrier Check In/Out List";
            
            // Status is assigned before the fetch; with the two steps swapped, the fetch would run
            // while Status is still null.
            Status = "A,P,R";

            // Waits synchronously for the web request, so the constructor does not return until
            // the data or its errors have arrived.
            GetRootForListView();
            if (RootShipmentOrder.errors.Count > 0)
            {
                ResultMessage = RootShipmentOrder.errors[0]._errorMsg;
                // Goes through the property setter, which replaces the stored list and raises the
                // change notification.
                ShipmentOrders = new ObservableCollection<ShipmentOrder>();
            }                
        }

        public Task<RootShipmentOrder> GetTrackInfo()
        {
            return Task.Run(async () =>
            {
                RootShipmentOrder shp = new RootShipmentOrder();

                using (HttpRequest request = new HttpRequest(Uri))
                    shp = await request.GetAsync<RootShipmentOrder>();

                return shp;
            });
        }

        public void GetRootForListView()
        {
            // Blocks the calling thread on the background fetch through .Result.
            RootShipmentOrder = GetTrackInfo().Result;
        }

        public Task<bool> GetScannedValue(double shpNum, string orderNumberText = null)
        {
            return Task.Run(async () =>
            {
                try
                {
                    carrierModel = new CarrierAdvancedSearchViewModel();

                    shipmentNumber = shpNum;
                    double tempOrderNumber;
                    // When the text is not a number, TryParse leaves tempOrderNumber at 0. For
                    // example, "12" gives 12, while null or "abc" both give 0.
                    bool parsed = double.TryParse(orderNumberText, out tempOrderNumber);
                    if (string.IsNullOrEmpty(orderNumberText) && !parsed)
                    {
                        orderNumber = 0;
                    }
                    else
                    {
                        orderNumber = tempOrderNumber;
                    }
                    carrierModel.ShipmentNum = shipmentNumber.ToString();
                    carrierModel.Location = string.Empty;
                    await carrierModel.GetRootForListView();
                    // A lookup that reports no errors selects an order, which can still end up
                    // null when no entry matches.
                    if (carrierModel.RootShipmentOrder.errors.Count == 0)
                    {
                        selectedOrder = null;
                        SuccessProcess();
                    }
                    else
                    {
                        carrierModel = null;
                        selectedOrder = null;
                    }
                    // If the shipment-number lookup failed or found no match, the same scanned
                    // number is tried again as an order number.
                    if (selectedOrder == null)
                    {
                        carrierModel = new CarrierAdvancedSearchViewModel();
                        carrierModel.OrderNum = shpNum.ToString();
                        carrierModel.Location = string.Empty;
                        await carrierModel.GetRootForListView();

                        // Returns true whenever this second lookup reports no errors, even when
                        // SelectShipmentOrder leaves selectedOrder null.
                        if (carrierModel.RootShipmentOrder.errors.Count == 0)
                        {
                            SelectShipmentOrder();
                            return true;
                        }
                        else
                        {
                            await MessageBox.Alert(carrierModel.RootMessage, false);

                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Only remote failures show the network alert; any other exception returns
                    // false without a message.
                    if (ex is PickingRemoteException)
                    {
                        await MessageBox.Alert("Please, verify your Network Connection.", false);
                    }

                    return false;
                }
            });
        }

        void SelectShipmentOrder()
        {
            if (carrierModel.RootShipmentOrder?.ShipmentOrders?.ShipmentOrder.Count > 0)
            {
                // An order number of 0 means none was given, so the first returned entry is taken.
                if (orderNumber == 0)
                {
                    selectedOrder = carrierModel.RootShipmentOrder?.ShipmentOrders?.ShipmentOrder.FirstOrDefault();
                    return;
                }
                // Both values must match. For example, a scan of 500 with order text "3" selects
                // the entry with shpnum 500 and ordnum 3, and selects null if there is none.
                selectedOrder = carrierModel.RootShipmentOrder?.ShipmentOrders?.ShipmentOrder.Where(w => w.shpnum == this.shipmentNumber && w.ordnum == orderNumber).FirstOrDefault();
            }
        }

        public void SuccessProcess()
        {
            SelectShipmentOrder();
        }
        
        /// <summary>
        /// Because this method is async void, callers cannot await it, and an exception thrown
        /// while showing the message does not reach them.
        /// </summary>
        public async void FailProcess()
        {
            selectedOrder = null;

            await MessageBox.Show(carrierModel.RootMessage);
        }
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion INotifyPropertyChanged implementation
    }
}
