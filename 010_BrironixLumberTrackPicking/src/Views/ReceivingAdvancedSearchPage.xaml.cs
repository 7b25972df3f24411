/*
 * Lets the user edit receipt search filters (receiving number, status, purchase-order number,
 * location) on a working copy of the caller's filter model, and runs the search through that copy.
 * When the search returns results, it hands the filters and results to the ReceivingPage already
 * on the navigation stack and pops back to it. The constructor seeds the copy and the status
 * picker from the passed model. OnSearch checks the network and blocks repeat triggers before
 * calling ApplySearch, and raises Searched on success. OnDisappearing writes the edited values
 * back to the caller's model.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceivingAdvancedSearchPage : HHStatusBarContentPage
    {
        /// <summary>
        /// Picker placeholder entry; choosing it means no status filter, which ApplySearch turns
        /// into "A,I,R".
        /// </summary>
        private string defaultStatus = "Select Status";
        public event EventHandler Searched;
        private ReceivingAdvancedSearchViewModel receivingSearchModel;
        /// <summary>
        /// Working copy bound to the page, so edits reach the caller's model only when
        /// OnDisappearing copies them back.
        /// </summary>
        private ReceivingAdvancedSearchViewModel receiptModel;
        private ReceivingViewModel receivingModel;
        Session session;

        //string values
        string prevStatus;
        string prevRcvNum;
        string prevLoc;
        string purNumber;

        /// <summary>
        /// Set while a search is running so further taps or Completed events return early; it is
        /// reset only when a search finds nothing.
        /// </summary>
        bool HasClosed;

        //page constructor
        public ReceivingAdvancedSearchPage(ReceivingAdvancedSearchViewModel filterModel, ReceivingViewModel receiptSearchModel)
        {
            InitializeComponent();

            receivingModel = receiptSearchModel;
            //session instance
            var app = (App)Application.Current;
            this.session = (Session)app.Session;
            this.Title = "Advanced Search.";
            this.receivingSearchModel = filterModel;

            // The icon and both entry fields all run the same search handler.
            searchIcon.Clicked += OnSearch;
            rcvNumValue.Completed += OnSearch;
            purNumValue.Completed += OnSearch;

            prevRcvNum = !string.IsNullOrEmpty(filterModel.RcvNum) ? filterModel.RcvNum : string.Empty;
            prevStatus = !string.IsNullOrEmpty(filterModel.RcvStatus) ? filterModel.RcvStatus : string.Empty;
            purNumber = !string.IsNullOrEmpty(filterModel.PurNum) ? filterModel.PurNum : string.Empty;
            prevLoc = !string.IsNullOrEmpty(filterModel.Loc) ? filterModel.Loc : string.Empty;
            this.receiptModel = new ReceivingAdvancedSearchViewModel()
            {
                RcvNum = prevRcvNum,
                RcvStatus = prevStatus,
                Loc = prevLoc,
                PurNum = purNumber
            };

            // An empty location falls back to the session's default location.
            receiptModel.Loc = string.IsNullOrEmpty(prevLoc) ? session.DefaultLocation : prevLoc;
            BindingContext = this.receiptModel;

            cboStatus.Items.Add(defaultStatus);
            cboStatus.Items.Add("Assigned");
            cboStatus.Items.Add("Inbound");
            cboStatus.Items.Add("Received");
            // A stored status is matched by its display text, for example "Inbound" selects index
            // 2.
            cboStatus.SelectedIndex = !string.IsNullOrEmpty(prevStatus) ? cboStatus.Items.IndexOf(prevStatus) : cboStatus.Items.IndexOf(defaultStatus);
        }


        //invoked when the page disappears
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Saves the picker's display text rather than the code letter, so the next page can
            // reselect it with IndexOf.
            receivingSearchModel.RcvStatus = cboStatus.Items[cboStatus.SelectedIndex].ToString();
            receivingSearchModel.RcvNum = this.receiptModel.RcvNum;
            receivingSearchModel.Loc = this.receiptModel.Loc;
            receivingSearchModel.PurNum = this.receiptModel.PurNum;
        }

        //search icon clicked
        async void OnSearch(object sender, EventArgs e)
        {
            // This check runs before HasClosed is set, so a failed check leaves the page able to
            // search again.
            if (!session.IsWifiConnected)
            {
                await MessageBox.Alert("Please, verify your Network Connection.", false, false, true, false);
                return;
            }

            if (HasClosed) return;

            HasClosed = true;

            if (await ApplySearch())
            {
                Searched?.Invoke(this, EventArgs.Empty);
                await Navigation.PopAsync(true);
            }
            else
                HasClosed = false;

        }

        //try to search model
        async Task<bool> ApplySearch()
        {
            // A value of "0" counts as no filter for each text field.
            receiptModel.RcvNum = receiptModel.RcvNum == "0" ? string.Empty : receiptModel.RcvNum;
            receiptModel.RcvStatus = cboStatus.Items[cboStatus.SelectedIndex] == defaultStatus ? string.Empty : cboStatus.Items[cboStatus.SelectedIndex];
            receiptModel.PurNum = receiptModel.PurNum == "0" ? string.Empty : receiptModel.PurNum;
            receiptModel.Loc = receiptModel.Loc == "0" ? string.Empty : receiptModel.Loc;

            // Converts the display text to a code letter, for example "Received" becomes "R"; the
            // placeholder, already blank at this point, falls to the default "A,I,R".
            switch (receiptModel.RcvStatus)
            {
                case "Assigned":
                    receiptModel.RcvStatus = "A";
                    break;

                case "Inbound":
                    receiptModel.RcvStatus = "I";
                    break;
                case "Received":
                    receiptModel.RcvStatus = "R";
                    break;

                default:
                    receiptModel.RcvStatus = "A,I,R";
                    break;
            }

            // Loads receiptModel.Receipts, which the PO filter below then narrows.
            await receiptModel.GetRootForListView();

            receivingModel = new ReceivingViewModel();

            //Filter with PO number
            if (!string.IsNullOrEmpty(receiptModel.PurNum))
            {
                // The PO number is compared as a double, so unparseable text becomes 0; for
                // example "12a" matches only receipts whose purNum is 0.
                double purNumber = double.TryParse(receiptModel.PurNum, out double pNumber) ? pNumber : default(double);
                var filterReceipts = receiptModel.Receipts?.Where<Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders.ReceiptHeader>(w => purNumber == w?.purNum);
                // Null receipts give an empty collection, which leads to the no-records branch.
                receivingModel.Receipts = filterReceipts != null ? new System.Collections.ObjectModel.ObservableCollection<ReceiptHeader>(filterReceipts) : new System.Collections.ObjectModel.ObservableCollection<ReceiptHeader>();
            }
            else
                receivingModel.Receipts = receiptModel.Receipts;

            if (receivingModel.Receipts?.Count > 0)
            {
                // Reuses the ReceivingPage already on the stack, passing it the current filter
                // values and the new result list.
                ReceivingPage rp = (ReceivingPage)(Page)Navigation.NavigationStack.Where<Page>(row => row.GetType() == typeof(ReceivingPage)).FirstOrDefault();
                rp.SeachRcvNumber = receiptModel.rcvnum;
                rp.SearchLoc = receiptModel.loc;
                rp.SearchStatus = receiptModel.rcvstatus;
                rp.SearchPurNum = receiptModel.purnum;

                rp.BindingContext = receivingModel;
                return true;
            }
            else
            {
                // Clears the working model's values; OnSearch then resets HasClosed so the user
                // can search again.
                await MessageBox.Alert("No records retrieved for this search. Please, try again.", false, false, false, false);
                receiptModel.ClearValues();
                return false;
            }

        }

    }
}
