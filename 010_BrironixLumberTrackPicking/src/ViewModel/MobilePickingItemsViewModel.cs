/*
 * Loads the pick lines of one shipment for a handheld picking screen, sums their quantities into
 * MIN, MAX and TOTAL figures, and decides whether a quick-complete button is shown. The
 * constructor does all the loading: it blocks on GetItems for the item list, then follows the
 * session's picking-summary flag. In one branch it builds grouped rows for one order from
 * MobilePickingSummaryViewModel, joined to the fetched items by shpItem and trimmed itemDesc. In
 * the other it sums the fetched items directly. Afterwards it raises AfterCreating, whose async
 * handler fetches the quick-complete setting, and setting QuickCompleteConfig refreshes the
 * button, status and print properties that derive from it.
 */
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.MobilePickingSummary;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Brironix.LumberTrack.Common.UI.Objects;
using static Brironix.LumberTrack.Picking.ViewModel.PickingMainModulOptions;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobilePickingItems")]
    public class MobilePickingItemsViewModel:BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Session flag copied in the constructor; only the exact string "NO" selects the plain
        /// item path, and any other value, null included, selects the summary path.
        /// </summary>
        private string PickingSummary;
        private HHHeaderSearchBarViewModel shippingTagSearchViewModel;
        private Session session;

        private RootMobilePickingItems RootMobilePickingItems { get; set; }
        public HHHeaderSearchBarViewModel ShippingTagSearchViewModel { get { return shippingTagSearchViewModel; } }

        /// <summary>
        /// Filled only on the summary path when the summary has no errors; otherwise it stays null.
        /// </summary>
        public ObservableCollection<Grouping<string, CustomizedResult1>> ItemsGrouped { get; set; }
        public ObservableCollection<Grouping<string, result1>> custItemsGrouped { get; set; }

        public string ShipLabel { get; set; }
        public string Order { get; set; }
        public string OrdPick { get; set; }
        string ordernumlab;
        public string OrderNumLab { get { return ordernumlab; } set { if (ordernumlab != value) { ordernumlab = value; this.OnPropertyChanged("OrderNumLab"); } } }
        public string OrdnumParam { get; set; }
        public string SkipError { get; set; } 
        public string ShipInfo { get; set; }
        string shpnumlab;
        public string ShpNumLab { get { return shpnumlab; } set { if (shpnumlab != value) { shpnumlab = value; this.OnPropertyChanged("ShpNumLab"); } } }
        string title;

        /// <summary>
        /// Rows built by the summary path in the constructor; the Result1 getter replaces this
        /// collection on every read.
        /// </summary>
        public ObservableCollection<CustomizedResult1> CustResult1 { get; set; }
        /// <summary>
        /// Each read calls SetLabelBindingValues, which builds a new CustResult1, so outside "NO"
        /// mode the getter returns an empty collection. The setter stores nothing: comparing
        /// against Result1 runs the getter again, and then only a change notice is raised.
        /// </summary>
        public ObservableCollection<CustomizedResult1> Result1
        {
            get
            {
                SetLabelBindingValues();
                return CustResult1;
            }
            set
            {
                if (Result1 != value)
                {
                    this.OnPropertyChanged("Result1");
                }
            }
        }

        public string Title { get { return title; } set { if (title != value) { title = value; this.OnPropertyChanged("Title"); } } }
        [QueryString("shpnum")]
        public string ShipmentNumber { get; set; }

        public double OrdNum { get; set; }
        public RootPickingSummary RootPickingSummary { get; set; }

        public string SummaryResultMessage { get; set; }
        public string RootPickingItemsResultMessage { get; set; }


        double summin;
        double summax;
        double summtotal;
        string sumlabel;
        public double SumMin { get { return summin; } set { if (summin != value) { summin = value; this.OnPropertyChanged("SumMin"); } } }
        public double SumMax { get { return summax; } set { if (summax != value) { summax = value; this.OnPropertyChanged("SumMax"); } } }
        public double SumTotal { get { return summtotal; } set { if (summtotal != value) { summtotal = value; this.OnPropertyChanged("SumTotal"); } } }
        public string SummaryLabel { get { return sumlabel; } set { if (sumlabel != value) { sumlabel = value; this.OnPropertyChanged("SummaryLabel"); } } }


        /// <summary>
        /// This and the next two properties are plain auto-properties, so later assignments raise
        /// no change notice.
        /// </summary>
        public bool IsVisibleSummaryLabel { get; set; }
        public bool IsFullyShipped { get; set; }
        /// <summary>
        /// Assigned by OnAfterCreating after its awaits, so it is set some time after the
        /// constructor returns.
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Case and surrounding spaces are ignored, so a setting of " no " also hides the button;
        /// the button also needs every line fully shipped.
        /// </summary>
        public bool ShowCompleteButton { get { return this.IsFullyShipped && this.QuickCompleteConfig.ToUpper().Trim() != "NO" ; } }

        /// <summary>
        /// Auto width lets the button take its natural size; a zero width collapses the column when
        /// the button is hidden.
        /// </summary>
        public GridLength CompleteButtonWidth { get { return (this.ShowCompleteButton) ? new GridLength(0, GridUnitType.Auto) : new GridLength(0); } }


        private bool isVisibleGridSearch;

        public bool IsVisibleGridSearch { get { return this.isVisibleGridSearch; } set { if (this.IsVisibleGridSearch != value) { this.isVisibleGridSearch = value; this.OnPropertyChanged("IsVisibleGridSearch"); } } }

        /// <summary>
        /// ShipmentNumber must parse as an int. Shipments with no DestLoc read the ship setting and
        /// the others read the transfer setting. Assigning QuickCompleteConfig changes
        /// QuickCompleteToStatus, and only after that is the completion check built with the new
        /// status.
        /// </summary>
        private async void OnAfterCreating(object sender, EventArgs e)
        {
            var dependencyService = DependencyService.Get<IDependencyCodesMasterActions>();
            var shpnum = int.Parse(ShipmentNumber);
            var shipmentViewModel = new PickingGetShpInfoEditHdrViewModel(shpnum);
            if (string.IsNullOrEmpty(shipmentViewModel.DestLoc))
            {
                this.QuickCompleteConfig = await dependencyService.GetQuickCompleteShipConfig();
            }
            else
            {
                this.QuickCompleteConfig = await dependencyService.GetQuickCompleteTransferConfig();
            }

            PickingCheckCompleteSalesOrderViewModel vm = new PickingCheckCompleteSalesOrderViewModel(shpnum.ToString(), this.QuickCompleteToStatus);
            this.IsCompleted = vm.IsCompleted;
        }

        public event EventHandler AfterCreating;
        /// <summary>
        /// Runs the full load again for the same shipment and order, including another item
        /// request, and then copies only the search-grid visibility.
        /// </summary>
        public MobilePickingItemsViewModel(MobilePickingItemsViewModel model):this( model.ShipmentNumber,model.OrdnumParam)
        {
            this.IsVisibleGridSearch = model.IsVisibleGridSearch;
        }
        public MobilePickingItemsViewModel(string shipmentNumber,string OrdNum)
        {
            // Fields are set directly here, so no notices fire; quickCompleteConfig starts as
            // "NO", which keeps ShowCompleteButton false until OnAfterCreating replaces it.
            this.title = "Shipping";
            this.quickCompleteConfig = "NO";
            this.SumMin = 0;
            this.SumMax = 0;
            this.SumTotal = 0;
            // Starts true and is only ever cleared below.
            this.IsFullyShipped = true;
            ShipLabel = "SHIPMENT #:";
            var app = (App)Xamarin.Forms.Application.Current;
            session = (Session)app.Session;
            PickingSummary = session.IsPickingSummary;
            ShipmentNumber = shipmentNumber;
            OrdnumParam = OrdNum;
            ShpNumLab = "Shp#: " + shipmentNumber;

            // The request runs inside Task.Run and .Result blocks the constructor until it
            // finishes; a failure arrives as an AggregateException.
            RootMobilePickingItems = GetItems().Result;

            IsVisibleSummaryLabel = true;
            if (PickingSummary != "NO")
            {


                CustResult1 = new ObservableCollection<CustomizedResult1>();
                MobilePickingSummaryViewModel csm = new MobilePickingSummaryViewModel(this.ShipmentNumber,this.OrdnumParam);
                // A missing errors list counts as no errors, and a missing summary list as an
                // empty one.
                if (csm.RootPickingSummary.errors == null || csm.RootPickingSummary.errors.Count == 0)
                {

                    if ((csm.RootPickingSummary?.MobilePickingSummary?.result1?.Count ?? 0) == 0)
                        IsFullyShipped = false;
                    // Each summary order number is cut to its part before the first '-' and
                    // written back into the item. Rows are kept when that part and OrdNum are
                    // equal as integers, so "1234-2" matches OrdNum "1234".
                    foreach (Brironix.LumberTrack.Picking.Model.JSON.MobilePickingSummary.Result1 item in csm.RootPickingSummary?.MobilePickingSummary?.result1 ?? Enumerable.Empty<Brironix.LumberTrack.Picking.Model.JSON.MobilePickingSummary.Result1>())
                    {
                        string[] itm = item.orderNumber.Split('-');
                        item.orderNumber = itm[0];
                        if (Convert.ToInt32(item.orderNumber) == Convert.ToInt32(OrdNum))
                        {
                            // product is joined with productDesc, and productDesc is blanked.
                            // ultimateQty and lumberQty come from the first fetched item with the
                            // same shpItem and trimmed itemDesc, and both stay null when no item
                            // matches.
                            CustResult1.Add(new CustomizedResult1()
                            {
                                shpNum = item.shpNum,
                                shpItem = item.shpItem,
                                proType = item.proType,
                                product = item.product + " " + item.productDesc,
                                productDesc = string.Empty,
                                itemDesc = item.itemDesc.Trim(),
                                quantity = item.quantity,
                                ultimateQty = RootMobilePickingItems.MobilePickingItems?.result1.Where(x => x.shpItem == item.shpItem && x.itemDesc.Trim() == item.itemDesc.Trim()).FirstOrDefault()?.quantity,
                                quantityDesc = item.quantityDesc,
                                fullyShipped = item.fullyShipped,
                                groupNum = item.groupNum,
                                Order = string.Empty,
                                ShipInfo = string.Empty,
                                orderNumber = string.Empty,
                                lumberQty = RootMobilePickingItems.MobilePickingItems?.result1.Where(x => x.shpItem == item.shpItem && x.itemDesc.Trim() == item.itemDesc.Trim()).FirstOrDefault()?.lumberQty,
                                orderInfo = OrdnumParam
                            });
                        }
                    }
                    // Every row added above carries orderInfo equal to OrdNum, so the filter keeps
                    // them all. Rows are sorted by product and grouped on it, so each group key is
                    // the combined product-and-description text.
                    var grouped = from item in CustResult1.Where(item => item.orderInfo == OrdNum.ToString()).OrderBy(item => item.product)
                                  group item by item.product into itemsGroup
                                  select new Grouping<string, CustomizedResult1>(itemsGroup.Key, itemsGroup);
                    ItemsGrouped = new ObservableCollection<Grouping<string, CustomizedResult1>>(grouped);


                    foreach (Grouping<string, CustomizedResult1> group in ItemsGrouped)
                    {
                        foreach (CustomizedResult1 item in group)
                        {
                            if (!item.fullyShipped)
                            {
                                IsFullyShipped = false;
                            }

                            // Quantities are '/'-separated numbers. data[0] always counts toward
                            // MIN.
                            var data = item.quantity?.Split('/');
                            var ultqty = item.ultimateQty?.Split('/');

                            // With no lumberQty and fewer than three parts, MIN and MAX both get
                            // data[0]: "10/12" adds 10 to each. With a lumberQty, "10/12" adds 10
                            // to MIN and 12 to MAX.
                            if (string.IsNullOrEmpty(item.lumberQty) && data.Count() < 3)
                            {
                                if (data.Length != 0)
                                {
                                    SumMin = SumMin + Convert.ToDouble(data[0]);
                                    SumMax = SumMax + Convert.ToDouble(data[0]);
                                }
                            }
                            else
                            {
                                if (data.Length != 0)
                                {
                                    SumMin = SumMin + Convert.ToDouble(data[0]);
                                }
                                if (data.Length > 1)
                                {
                                    SumMax = SumMax + Convert.ToDouble(data[1]);
                                }
                            }
                            // A single-part ultimateQty such as "15" adds 15 to TOTAL, and a
                            // two-part "15/18" adds 18. Three or more parts add nothing.
                            if (ultqty != null)
                            {
                                if (ultqty.Length == 1)
                                {
                                    SumTotal = SumTotal + Convert.ToDouble(ultqty[0]);
                                }
                                if (ultqty.Length == 2)
                                {
                                    SumTotal = SumTotal + Convert.ToDouble(ultqty[1]);
                                }
                            }


                            // Blanked only after the MIN/MAX choice above has used it.
                            item.lumberQty = string.Empty;
                        }
                    }
                    // On the summary path the search bar is created only when the summary had no
                    // errors.
                    shippingTagSearchViewModel = new HHHeaderSearchBarViewModel();
                    shippingTagSearchViewModel.SearchButtonText = "Go";
                    shippingTagSearchViewModel.SearchPlaceholder = "Search for a Tag Number";
                    shippingTagSearchViewModel.IsTextChangeListenerEnabled = true;
                }
                else
                {
                    // When there are errors, no rows or groups are built and the sums stay zero.
                    SummaryResultMessage = csm.ResultMessage;
                }
            }
            else
            {
                // Only the first error message is kept, and the sums stay zero.
                if (RootMobilePickingItems.errors.Count > 0)
                {
                    RootPickingItemsResultMessage = RootMobilePickingItems.errors[0]._errorMsg;
                }
                else
                {
                    // An empty line list means nothing can be complete, so the button stays
                    // hidden.
                    if (RootMobilePickingItems.MobilePickingItems.result1.Count == 0)
                        IsFullyShipped = false;
                    foreach (result1 item in RootMobilePickingItems.MobilePickingItems.result1)
                    {
                        if (!item.fullyShipped)
                        {
                            IsFullyShipped = false;
                        }

                        // This split runs before the empty check below; a null quantity gives null
                        // data, and both null and empty strings are skipped.
                        var data = item.quantity?.Split('/');


                        if (!string.IsNullOrEmpty(item.quantity))
                        {
                            // Fewer than three parts, e.g. "5/7", adds 5 to MIN and to MAX and 7
                            // to TOTAL; "5" alone adds only to MIN and MAX. Three parts, e.g.
                            // "5/7/9", add 5, 7 and 9 to MIN, MAX and TOTAL.
                            if (data.Count() < 3)
                            {
                                if (data.Length != 0)
                                {
                                    SumMin = SumMin + Convert.ToDouble(data[0]);
                                    SumMax = SumMax + Convert.ToDouble(data[0]);
                                }
                                if (data.Length > 1)
                                {
                                    SumTotal = SumTotal + Convert.ToDouble(data[1]);
                                }
                            }
                            else
                            {
                                if (data.Length != 0)
                                {
                                    SumMin = SumMin + Convert.ToDouble(data[0]);
                                }
                                if (data.Length > 1)
                                {
                                    SumMax = SumMax + Convert.ToDouble(data[1]);
                                }
                                if (data.Length > 2)
                                {
                                    SumTotal = SumTotal + Convert.ToDouble(data[2]);
                                }
                            }
                        }

                    }
                }
                // On this path the search bar is created even when the item request returned
                // errors.
                shippingTagSearchViewModel = new HHHeaderSearchBarViewModel();
                shippingTagSearchViewModel.SearchButtonText = "Go";
                shippingTagSearchViewModel.SearchPlaceholder = "Search for a Tag Number";
                shippingTagSearchViewModel.IsTextChangeListenerEnabled = true;
            }

            // With sums 10, 12 and 15 this gives "MIN:10  MAX:12  TOTAL:15".
            SummaryLabel = "MIN:" + SumMin + "  MAX:" + SumMax + "  TOTAL:" + SumTotal;

            // The handler is async void, so the constructor returns once the handler reaches its
            // first unfinished await, and the quick-complete values update later through change
            // notices.
            this.AfterCreating += this.OnAfterCreating;
            this.AfterCreating?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds a new CustResult1 on every call. Only in "NO" mode is it filled, with one row per
        /// fetched item and the current Order/Pick and ShipInfo labels copied in. In every other
        /// mode it is left empty.
        /// </summary>
        protected void SetLabelBindingValues()
        {
            CustResult1 = new ObservableCollection<CustomizedResult1>();
            string ordn = string.Empty;
            if (PickingSummary == "NO")
            {
                Order = "Order:";
                OrdPick = "Ord/Pick:";
                ShipInfo = "Length/Product/Total:";
                foreach (result1 item in RootMobilePickingItems?.MobilePickingItems?.result1 ?? Enumerable.Empty<result1>())
                {
                    // ordn is taken from the same prefix that is written back, so the comparison
                    // holds for every item whose prefix parses as an int.
                    string[] itm = item.orderNumber.Split('-');
                    item.orderNumber = itm[0];
                    ordn = itm[0];
                    if (Convert.ToInt32(item.orderNumber) == Convert.ToInt32(ordn))
                    {
                        CustResult1.Add(new CustomizedResult1()
                        {
                            shpNum = item.shpNum,
                            shpItem = item.shpItem,
                            orderNumber = string.Empty,
                            proType = item.proType,
                            product = item.product,
                            productDesc = item.productDesc,
                            itemDesc = item.itemDesc.Trim(),
                            lumberDesc = item.lumberDesc,
                            lumberQty = item.lumberQty,
                            quantity = item.quantity,
                            quantityDesc = item.quantityDesc,
                            fullyShipped = item.fullyShipped,
                            groupNum = item.groupNum,
                            Order = string.Empty,
                            OrdPick = OrdPick,
                            ShipInfo = ShipInfo
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Requests this.Uri on the thread pool and returns the parsed result. The HttpRequest is
        /// disposed once the GET completes.
        /// </summary>
        private Task<RootMobilePickingItems> GetItems()
        {
            var app = (App)Xamarin.Forms.Application.Current;
            return Task.Run(async () =>
            {
                RootMobilePickingItems viewModel = new RootMobilePickingItems();
                using (var httpRequest = new Brironix.LumberTrack.Common.Utils.HttpRequest(this.Uri, null))
                {
                    viewModel = await httpRequest.GetAsync<RootMobilePickingItems>();
                }
                return viewModel;
            });
        }


        public event PropertyChangedEventHandler PropertyChanged;

        //call this method when something changes
        protected virtual void OnPropertyChanged(string property)
        {
            // Setters in this class call this only when the value really changes, so assigning an
            // equal value raises nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        string quickCompleteConfig;
        /// <summary>
        /// QuickCompleteToStatus, PrintOnQuickComplete, ShowCompleteButton and CompleteButtonWidth
        /// have no setters and are read from this value, so their notices are raised here too.
        /// </summary>
        public string QuickCompleteConfig
        {
            get { return this.quickCompleteConfig; }
            set
            {
                if (this.quickCompleteConfig != value)
                {
                    this.quickCompleteConfig = value;
                    this.OnPropertyChanged("QuickCompleteConfig");
                    this.OnPropertyChanged("QuickCompleteToStatus");
                    this.OnPropertyChanged("PrintOnQuickComplete");
                    this.OnPropertyChanged("ShowCompleteButton");
                    this.OnPropertyChanged("CompleteButtonWidth");
                }
            }
        }

        /// <summary>
        /// "OUTBOUND" is checked first, so a setting holding both words gives "O". A setting with
        /// neither word gives an empty string.
        /// </summary>
        public string QuickCompleteToStatus
        {
            get
            {
                if (this.QuickCompleteConfig.ToUpper().Contains("OUTBOUND"))
                    return "O";
                else if (this.QuickCompleteConfig.ToUpper().Contains("DELIVERED"))
                    return "D";
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Case-insensitive, e.g. "Outbound Print" yields true here and "O" above.
        /// </summary>
        public bool PrintOnQuickComplete { get { return this.QuickCompleteConfig.ToUpper().Contains("PRINT"); } }
    }

    /// <summary>
    /// ShpViewOptions is imported into this file through using static, so its members can be named
    /// without a class prefix.
    /// </summary>
    public class PickingMainModulOptions
    {

        public enum ShpViewOptions
        {
            Normal,
            AutoPicked,
            OrderDetail
        }


    }
}
