/*
 * Loads the item summary for one sales order and shipment, groups its lines by product text and
 * builds a minimum, maximum and total quantity label. The constructor takes the order and shipment
 * numbers, picks up the app Session and sets up the tag search bar. GetOrdDetailsSum then runs the
 * request on a worker task, writes ItemsGrouped, IsFullyStaged and SummaryLabel, and returns the
 * groups. The summary properties raise PropertyChanged so bound views refresh, and the outcome
 * flags and error message stay on the instance for the caller to read afterwards.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetailsSummary;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ilta = Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/ItemSummary")]
    public class PickingOrderDetailsSummaryViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Session of the running app, taken from Application.Current in the constructor; its
        /// IsConnected and IsWifiConnected flags decide whether a request is made.
        /// </summary>
        public Session session;
        /// <summary>
        /// Set true when the device is connected but not on Wi-Fi, and set back to false after a
        /// completed request.
        /// </summary>
        public bool HasNetworkIssues = false;
        /// <summary>
        /// Running sums used while lines are read; they are zero between loads because
        /// GetOrdDetailsSum clears them once the label is built.
        /// </summary>
        private double summin;
        private double summax;
        private double summtotal;
        private string sumlabel;

        [QueryString("ordnum")]
        public double OrdNum { get; set; }

        [QueryString("shpnum")]
        public double ShpNum { get; set; }

        public RootItemSummary RootItemSum { get; set; }

        public bool SuccessOnHttpRequest { get; set; }

        /// <summary>
        /// One group per combined product text, sorted by that text; replaced as a whole on each
        /// load that returns lines.
        /// </summary>
        public ObservableCollection<Grouping<string, Result1>> ItemsGrouped { get; set; }

        public HHHeaderSearchBarCustomTagViewModel ShippingTagSearchViewModel { get; set; }
        /// <summary>
        /// False when any loaded line is not fully staged; starts true from the constructor.
        /// </summary>
        public bool IsFullyStaged { get; set; }

        /// <summary>
        /// Each summary setter raises PropertyChanged only when the value changes, so the zero
        /// resets after a load notify only the sums that were nonzero.
        /// </summary>
        public double SumMin 
        { get { return summin; } 
          set { if (summin!= value) 
                {
                    summin = value;
                    OnPropertyChanged("SumMin");
                }
            }
        }
        public double SumMax
        {
            get { return summax; }
            set
            {
                if (summax != value)
                {
                    summax = value;
                    OnPropertyChanged("SumMax");
                }
            }
        }
        public double SumTotal
        {
            get { return summtotal; }
            set
            {
                if (summtotal != value)
                {
                    summtotal = value;
                    OnPropertyChanged("SumTotal");
                }
            }
        }
        public string SummaryLabel
        {
            get { return sumlabel; }
            set
            {
                if (sumlabel != value)
                {
                    sumlabel = value;
                    OnPropertyChanged("SummaryLabel");
                }
            }
        }

        //This variable string is used to show popup error messages when server issues occurs on http request
        //by default this variable it's having a message that is going to be shown on the popup if there's something
        //rather than a Network Issue.
        public string ServerResponseErrorMessage = "An error occurred with the server response. Please verify your Network connection.";

        public PickingOrderDetailsSummaryViewModel(double OrderNum, double ShipmentNum)
        {
            OrdNum = OrderNum;
            ShpNum = ShipmentNum;
            
            App app = (App)Application.Current;
            session = (Session)app.Session;

            IsFullyStaged = true;

            // Tag number search bar with a Go button and its text change listener turned on.
            ShippingTagSearchViewModel = new HHHeaderSearchBarCustomTagViewModel();
            ShippingTagSearchViewModel.SearchButtonText = "Go";
            ShippingTagSearchViewModel.SearchPlaceholder = "Search for a Tag Number";
            ShippingTagSearchViewModel.IsTextChangeListenerEnabled = true;
        }

        /// <summary>
        /// Returns ItemsGrouped as it stands at the end: rebuilt when lines came back, otherwise
        /// whatever it held before (null on first use). With no connection at all no request is
        /// made and no flag changes.
        /// </summary>
        public Task<ObservableCollection<Grouping<string, Result1>>> GetOrdDetailsSum()
        {
            return Task.Run(async () =>
            {
                ObservableCollection<Grouping<string, Result1>> groupedOrdItems = new ObservableCollection<Grouping<string, Result1>>();

                try
                {
                    if (session.IsConnected)
                    {
                        if (session.IsWifiConnected)
                        {
                            using (HttpRequest request = new HttpRequest(Uri))
                            {
                                RootItemSum = await request.GetAsync<RootItemSummary>();
                                if (RootItemSum != null)
                                {
                                    // Drops lines whose proType is FA in any letter case. A
                                    // missing result1 list leaves oItem null and skips grouping,
                                    // so ItemsGrouped and SummaryLabel keep their old values.
                                    ObservableCollection<Result1> oItem = RootItemSum.SalesOrderItemSummary?.result1 != null ? new ObservableCollection<Result1>(RootItemSum.SalesOrderItemSummary?.result1?.Where(x => x.proType.ToUpper() != "FA")) : null;
                                    if (oItem != null)
                                    {
                                        foreach (var item in oItem)
                                        {
                                            // Marks each line for the summary layout and puts the
                                            // product in front of its description, so the grouping
                                            // keys on both; product P1 with description Pine
                                            // becomes P1 Pine.
                                            item.isSummaryView = true;
                                            item.productDesc = item.product + " " + item.productDesc;
                                        }
                                        // Keeps only lines of this order, sorts them by the
                                        // combined text and makes one group per distinct text.
                                        var itemsGrouped = from item in oItem
                                                           where item.ordNum == OrdNum
                                                           orderby item.productDesc
                                                           group item by item.productDesc into itemsGroup
                                                           select new Grouping<string, Result1>(itemsGroup.Key, itemsGroup);

                                        ItemsGrouped = new ObservableCollection<Grouping<string, Result1>>(itemsGrouped);
                                        IsFullyStaged = true;
                                        foreach (var md in ItemsGrouped)
                                        {
                                            foreach (var ol in md)
                                            {
                                                // One unstaged line marks the whole order as not
                                                // fully staged. The flag is set back to true before
                                                // each reload's lines are checked, so a later reload
                                                // can clear it.
                                                if (!ol.fullyStaged) { IsFullyStaged = false; }
                                                string[] arrayToSplit = ol.quantity.Split('/');
                                                if(arrayToSplit.Count() < 3)
                                                {
                                                    if (arrayToSplit.Length > 0) { SumMin += Convert.ToDouble(arrayToSplit[0]); }
                                                    if (arrayToSplit.Length > 0) { SumMax += Convert.ToDouble(arrayToSplit[0]); }
                                                    if (arrayToSplit.Length > 1) { SumTotal += Convert.ToDouble(arrayToSplit[1]); }
                                                }
                                                else
                                                {
                                                    if (arrayToSplit.Length > 0) { SumMin += Convert.ToDouble(arrayToSplit[0]); }
                                                    if (arrayToSplit.Length > 1) { SumMax += Convert.ToDouble(arrayToSplit[1]); }
                                                    if (arrayToSplit.Length > 2) { SumTotal += Convert.ToDouble(arrayToSplit[2]); }
                                                }
                                            }
                                        }
                                        // The label is built before the sums are zeroed, so the
                                        // next load starts from zero while the label keeps this
                                        // load's values.
                                        SummaryLabel = "MIN:" + SumMin.ToString() + "  MAX:" + SumMax.ToString() + "  TOTAL:" + SumTotal.ToString();
                                        SumMin = 0;
                                        SumMax = 0;
                                        SumTotal = 0;
                                    }
                                }
                                // Marks success and restores the default server error text that
                                // the Wi-Fi branch replaces.
                                SuccessOnHttpRequest = true;
                                HasNetworkIssues = false;
                                ServerResponseErrorMessage = "An error occurred with the server response. Please verify your Network connection.";
                            }
                        }
                        else
                        {
                            // Connected but not on Wi-Fi: no request is made and
                            // SuccessOnHttpRequest is left as it was.
                            HasNetworkIssues = true;
                            ServerResponseErrorMessage = "Please, verify your Network Connection.";
                        }
                    }
                }
                catch (AggregateException wse)
                {
                    SuccessOnHttpRequest = false;
                    // Only a PickingRemoteException inside the aggregate resets the app; other
                    // aggregated errors just mark the request as failed.
                    if (wse.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        ilta.ILumberTrackApp app = (ilta.ILumberTrackApp)Application.Current;
                        app.Reset();
                    }
                }
                catch (Exception ex)
                {
                    SuccessOnHttpRequest = false;
                    //Retrieving any other exception, resetting the app.
                    ilta.ILumberTrackApp app = (ilta.ILumberTrackApp)Application.Current;
                    app.Reset();
                }
                return ItemsGrouped;
            });
        }

        #region Implementation of INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            // Invoked synchronously on the calling thread; with no subscribers nothing happens.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
        #endregion

    }
}
