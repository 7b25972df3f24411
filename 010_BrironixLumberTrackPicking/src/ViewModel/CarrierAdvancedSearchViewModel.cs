/*
 * Holds the filter values and results for an advanced shipment search screen and fetches shipment
 * orders over HTTP. Each filter property is tagged with a QueryString key and raises
 * PropertyChanged only when its value actually changes. The constructor fills Carriers from a new
 * CarrierPickerViewModel, or copies that picker's RootMessage when it reports errors.
 * GetRootForListView then loads RootShipmentOrder through GetTrackInfo. ShipmentOrders reads and
 * writes through RootShipmentOrder.ShipmentOrders, so both must be set before it is used.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobileOrders")]
    public class CarrierAdvancedSearchViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private string shpnum, ordnum, carrier, shpstatus, custpo, loc;
        public RootShipmentOrder RootShipmentOrder { get; set; }
        public ObservableCollection<ShipmentOrder> ShipmentOrders
        {
            get { return RootShipmentOrder.ShipmentOrders.ShipmentOrder; }
            set
            {
                // For ObservableCollection this is a reference comparison, so assigning the same
                // instance raises no notification.
                if (RootShipmentOrder.ShipmentOrders.ShipmentOrder != value)
                {
                    RootShipmentOrder.ShipmentOrders.ShipmentOrder = value;
                    OnPropertyChanged("ShipmentOrders");
                }
            }
        }
        /// <summary>
        /// Starts at -1, which is outside any valid list position.
        /// </summary>
        public int listIndex { get; set; } = -1;
        public string Title { get; set; }
        public RootMobilePickingVendors ListViewInfo { get; set; }
        public ObservableCollection<string> Carriers { get; set; }

        [QueryString("shpnum")]
        public string ShipmentNum
        {
            get { return shpnum; }
            set
            {
                if (shpnum != value)
                {
                    shpnum = value;
                    OnPropertyChanged("ShipmentNum");
                }
            }
        }

        [QueryString("ordnum")]
        public string OrderNum
        {
            get { return ordnum; }
            set
            {
                if (ordnum != value)
                {
                    ordnum = value;
                    OnPropertyChanged("OrderNum");
                }
            }
        }

        [QueryString("vendor")]
        public string Carrier
        {
            get { return carrier; }
            set
            {
                if (carrier != value)
                {
                    carrier = value;
                    OnPropertyChanged("Carrier");
                }
            }
        }

        [QueryString("shpstatus")]
        public string Status
        {
            get { return shpstatus; }
            set
            {
                if (shpstatus != value)
                {
                    shpstatus = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        [QueryString("custpo")]
        public string CustomerPO
        {
            get { return custpo; }
            set
            {
                if (custpo != value)
                {
                    custpo = value;
                    OnPropertyChanged("CustomerPO");
                }
            }
        }

        [QueryString("loc")]
        public string Location
        {
            get { return loc; }
            set
            {
                if (loc != value)
                {
                    loc = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        public string RootMessage { get; set; }

        public CarrierAdvancedSearchViewModel()
        {
            Title = "Advanced Search";
            CarrierPickerViewModel obj = new CarrierPickerViewModel();
            // If the picker has no ListViewInfo, both Carriers and RootMessage stay null.
            if (obj.ListViewInfo != null)
            {
                // On errors, Carriers is left null and the picker's message is surfaced instead.
                if (obj.ListViewInfo.errors.Any())
                {
                    RootMessage = obj.RootMessage;
                    return;
                }
                Carriers = obj.Carriers;
            }
        }

        /// <summary>
        /// Uses the plain HttpRequest against the inherited Uri, unlike GetTrackInfo, and runs on
        /// the thread pool. The request is disposed only after the awaited reply arrives.
        /// </summary>
        protected Task<RootMobilePickingVendors> GetCarrierInfo()
        {
            return Task.Run(async () =>
            {
                RootMobilePickingVendors rootOrders = new RootMobilePickingVendors();
                using (HttpRequest req = new HttpRequest(Uri))
                {
                    // The result replaces the empty object created above.
                    rootOrders = await req.GetAsync<RootMobilePickingVendors>();
                }
                return rootOrders;
            });
        }

        public async Task<RootShipmentOrder> GetTrackInfo()
        {
            RootShipmentOrder rootTrack = new RootShipmentOrder();
            using (HttpLumberTrackRequest req = new HttpLumberTrackRequest(Uri))
            {
                // The reply replaces the placeholder RootShipmentOrder, so the caller gets
                // whatever the request deserialized.
                rootTrack = await req.GetAsync<RootShipmentOrder>();
            }
            return rootTrack;
        }

        /// <summary>
        /// Assigns RootShipmentOrder directly rather than through the ShipmentOrders setter, so no
        /// ShipmentOrders change notification is raised here.
        /// </summary>
        public Task GetRootForListView()
        {
            return Task.Run(async () =>
            {
                RootShipmentOrder = await GetTrackInfo();
                // Only the first error's message is kept. When there are no errors, RootMessage
                // keeps its earlier value.
                if (RootShipmentOrder.errors.Any())
                    RootMessage = RootShipmentOrder.errors[0]._errorMsg;
            });
        }

        /// <summary>
        /// Resets five of the six filters through their setters. Location keeps its value.
        /// Notifications fire only for fields that were not already empty.
        /// </summary>
        public void ClearValues()
        {
            Carrier = string.Empty;
            Status = string.Empty;
            ShipmentNum = string.Empty;
            OrderNum = string.Empty;
            CustomerPO = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call skips raising the event when nothing is subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
