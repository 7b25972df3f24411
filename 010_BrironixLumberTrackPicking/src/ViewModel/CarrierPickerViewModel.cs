/*
 * Fetches vendor data with a blocking GET when the view model is constructed, stores the reply in
 * ListViewInfo and copies the first reported error into RootMessage. Carriers derives its list
 * from that stored reply, so ListViewInfo must be loaded before Carriers is read. GetCarrierInfoB
 * runs the same request but can be awaited instead of blocking. Carrier is the only property here
 * that raises PropertyChanged.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;

#endregion

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Vendors")]
    public class CarrierPickerViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region PROPERTIES

        public string Title { get; set; }
        public int listIndex { get; set; } = -1;

        [QueryString("ventype")] public string Ventype { get; set; }

        public RootMobilePickingVendors ListViewInfo { get; set; }
        private string carrier;

        public string Carrier
        {
            get { return carrier; }
            set
            {
                // The equality check means listeners are notified only on a real change, not when
                // the same value is set again.
                if (carrier != value)
                {
                    carrier = value;
                    this.OnPropertyChanged("Carrier");
                }
            }
        }

        public ObservableCollection<ShipmentOrder> ShipmentOrders { get; set; }

        /// <summary>
        /// A new collection is built on every read, so items added to a returned instance are not
        /// kept. Blank vendor names are dropped and repeats are kept once, in first-seen order:
        /// vendors "A", "", "A", "B" give ["A", "B"].
        /// </summary>
        public ObservableCollection<string> Carriers
        {
            get
            {
                ObservableCollection<string> carriersCollection = new ObservableCollection<string>();

                foreach (Vendor v in ListViewInfo.Vendors.Vendor)
                {
                    if (!carriersCollection.Contains(v.vendor) && !string.IsNullOrEmpty(v.vendor))
                    {
                        carriersCollection.Add(v.vendor);
                    }
                }

                return carriersCollection;
            }
        }

        public string RootMessage { get; set; }

        #endregion

        #region CONSTRUCTORS

        public CarrierPickerViewModel()
        {
            this.Title = "Carrier Check In/Out List";
            this.Ventype = "carrier";

            // Construction starts the fetch at once, so ListViewInfo depends on that call having
            // finished.
            RunSynchronoslyInBackground(delegate { GetCarrierInfo(); });
        }

        #endregion

        #region METHODS

        /// <summary>
        /// The request runs on the thread pool and the caller blocks on the outer .Result until it
        /// finishes. A failure is stored in tcs, and reading tcs.Task.Result rethrows it, so the
        /// caller sees it wrapped in an AggregateException.
        /// </summary>
        public void GetCarrierInfo()
        {
            var tcs = new TaskCompletionSource<bool>();

            var result = Task.Run(async () =>
            {
                try
                {
                    await Task.Run(async () =>
                    {
                        RootMobilePickingVendors listViewInfo = new RootMobilePickingVendors();

                        // The using block disposes the request object only after the awaited GET
                        // has completed.
                        using (var http = new HttpLumberTrackRequest(Uri, false))
                            listViewInfo = await http.GetAsync<RootMobilePickingVendors>();

                        this.ListViewInfo = listViewInfo;

                        // Only the first error's text is kept; when the list is empty RootMessage
                        // keeps whatever value it had before.
                        if (ListViewInfo.errors.Any())
                            this.RootMessage = ListViewInfo.errors[0]._errorMsg;
                    });

                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }

                return tcs.Task.Result;
            }).Result;
        }

        /// <summary>
        /// Does the same fetch as GetCarrierInfo without blocking, so exceptions reach whoever
        /// awaits the returned task.
        /// </summary>
        public async Task GetCarrierInfoB()
        {
            try
            {
                await Task.Run(async () =>
                {
                    RootMobilePickingVendors listViewInfo = new RootMobilePickingVendors();

                    using (var http = new HttpLumberTrackRequest(Uri, false))
                        listViewInfo = await http.GetAsync<RootMobilePickingVendors>();

                    ListViewInfo = listViewInfo;

                    if (ListViewInfo.errors.Any())
                        RootMessage = ListViewInfo.errors[0]._errorMsg;
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region NOTIFY PROPERTY CHANGED IMPLEMENTATION

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
