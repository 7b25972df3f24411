/*
 * Holds the filters for a purchase-order receipt search and fetches the matching receipts.
 * GetRootForListView runs a GET through HttpLumberTrackRequest on Uri on the thread pool, stores
 * the reply in PurchaseOrderReceipt, and copies its first error message. Receipts reads and writes
 * the reply's ReceiptHeader collection, so it is usable only after that fetch. GetReceivingFilter
 * builds a separate instance holding the values sent to the server, and ClearValues resets the
 * text filters.
 */
using System;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Brironix.LumberTrack.Common.Utils;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/PurchaseOrders/Receipt")]
    public class ReceivingAdvancedSearchViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Null until GetRootForListView completes; setting it raises no change event.
        /// </summary>
        public PurchaseOrderReceiptResult PurchaseOrderReceipt { get; set; }

        /// <summary>
        /// Both the getter and the setter go through PurchaseOrderReceipt.Receipts, so both need
        /// the fetched reply.
        /// </summary>
        public ObservableCollection<ReceiptHeader> Receipts
        {
            get
            {
                return PurchaseOrderReceipt.Receipts.ReceiptHeader;
            }
            set
            {
                if (PurchaseOrderReceipt.Receipts.ReceiptHeader != value)
                {
                    PurchaseOrderReceipt.Receipts.ReceiptHeader = value;
                    OnPropertyChanged("Receipts");
                }
            }
        }

        /// <summary>
        /// This lowercase property is public, so setting it directly changes the filter without
        /// raising a change event; the same holds for the other lowercase backing properties.
        /// </summary>
        public string rcvnum { get; set; }
        [QueryString("rcvnum")]
        public string RcvNum
        {
            get { return rcvnum; }
            set
            {
                if (rcvnum != value)
                {
                    rcvnum = value;
                    OnPropertyChanged("RcvNum");
                }
            }
        }

        public string rcvstatus { get; set; }
        [QueryString("rcvstatus")]
        public string RcvStatus
        {
            get { return rcvstatus; }
            set
            {
                if (rcvstatus != value)
                {
                    rcvstatus = value;
                    OnPropertyChanged("RcvStatus");
                }
            }
        }

        public string branch { get; set; }
        [QueryString("branch")]
        public string Branch
        {
            get { return branch; }
            set
            {
                if (branch != value)
                {
                    branch = value;
                    OnPropertyChanged("Branch");
                }
            }
        }

        /// <summary>
        /// Unlike the other filters, PurNum has no QueryString attribute.
        /// </summary>
        public string purnum { get; set; }

        public string PurNum
        {
            get { return purnum; }
            set
            {
                if (purnum != value)
                {
                    purnum = value;
                    OnPropertyChanged("PurNum");
                }
            }
        }

        public string loc { get; set; }
        [QueryString("loc")]
        public string Loc
        {
            get { return loc; }
            set
            {
                if (loc != value)
                {
                    loc = value;
                    OnPropertyChanged("Loc");
                }
            }
        }

        /// <summary>
        /// Held as an object and compared by reference. GetReceivingFilter does not copy it, so the
        /// filter instance leaves it null.
        /// </summary>
        public object dateRcvd { get; set; }
        [QueryString("dateRcvd")]
        public object DateRcvd
        {
            get { return dateRcvd; }
            set
            {
                if (dateRcvd != value)
                {
                    dateRcvd = value;
                    OnPropertyChanged("DateRcvd");
                }
            }
        }


        /// <summary>
        /// Performs no fetch; callers must run GetRootForListView to load receipts.
        /// </summary>
        public ReceivingAdvancedSearchViewModel()
        {

        }

        /// <summary>
        /// The request object is disposed once the awaited GET completes, and errors are not caught
        /// here.
        /// </summary>
        public async Task<PurchaseOrderReceiptResult> GetReceiptInfo()
        {
                using (var client = new HttpLumberTrackRequest(Uri))
                {
                    return await client.GetAsync<PurchaseOrderReceiptResult>();
                }
            
        }

        /// <summary>
        /// Runs on the thread pool, so PurchaseOrderReceipt and ErrorMessage are set off the
        /// calling thread. No Receipts change event is raised when the reply arrives.
        /// </summary>
        public Task GetRootForListView()
        {
            return Task.Run(async () =>
            {
                PurchaseOrderReceipt = await GetReceiptInfo();

                // The reply is stored even when it has errors; only the first error's message is
                // kept.
                if (PurchaseOrderReceipt.errors.Any())
                {
                    ErrorMessage = PurchaseOrderReceipt.errors[0]._errorMsg;
                }
            }
            );
        }

        /// <summary>
        /// The filters are set to empty strings, not null. DateRcvd is not cleared.
        /// </summary>
        // The search as the server takes it: the status chosen on the search page becomes its code (none chosen: A,I,R).
        public ReceivingAdvancedSearchViewModel GetReceivingFilter() => new ReceivingAdvancedSearchViewModel
        {
            RcvNum = RcvNum == "0" ? string.Empty : RcvNum, Loc = Loc, Branch = Branch, PurNum = PurNum == "0" ? string.Empty : PurNum,
            RcvStatus = RcvStatus == "Assigned" ? "A" : RcvStatus == "Inbound" ? "I" : RcvStatus == "Received" ? "R" : "A,I,R"
        };

        /// <summary>
        /// Each setter raises its change event only when the value actually differs.
        /// </summary>
        public void ClearValues()
        {
            RcvNum = string.Empty;
            RcvStatus = string.Empty;
            Branch = string.Empty;
            Loc = string.Empty;
            PurNum = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
