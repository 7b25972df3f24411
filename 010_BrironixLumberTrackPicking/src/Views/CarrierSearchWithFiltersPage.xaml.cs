/*
 * Runs the advanced search for carrier shipment orders. The constructor copies the incoming filter
 * values into a separate CarrierAdvancedSearchViewModel that the page binds to, and fills the
 * carrier and status pickers. The search icon and the shipment and order entries all start
 * OnSearch, which checks Wi‑Fi and calls ApplySearch. When orders come back, ApplySearch hands the
 * filters and results to the CarrierMobileOrders page already on the navigation stack, and this
 * page is then popped. OnDisappearing copies the current picker and entry values back into the
 * caller's filter model, so they carry over whether or not a search ran.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class CarrierSearchWithFiltersPage : Common.UI.Controls.HHStatusBarContentPage
    {
        /// <summary>
        /// Binding context for the page's entries. Edits stay here and reach FilterModel only when
        /// OnDisappearing copies them back.
        /// </summary>
        CarrierAdvancedSearchViewModel carrierModel;
        readonly CarrierAdvancedSearchViewModel FilterModel;

        #region Fields
        readonly string defaultValue = "Select a Vendor";
        readonly string defaultStatus = "Select a Status";
        /// <summary>
        /// Filter values as they were when the page opened, with null turned into an empty string.
        /// </summary>
        string prevStatus;
        string prevShpNum;
        string prevOrdNum;
        string prevCarrier;
        string prevPO;
        string prevLoc;

        Session session;
        CarrierMobileOrdersViewModel CarrierSearchModel;
        /// <summary>
        /// Set while a search is running and after a successful one. Three events are wired to
        /// OnSearch, so a second event cannot start another search or pop the page twice. It is
        /// cleared again only when a search finds nothing.
        /// </summary>
        bool HasClosed;
        #endregion

        public CarrierSearchWithFiltersPage(
          Brironix.LumberTrack.Picking.ViewModel.CarrierAdvancedSearchViewModel filterModel, Brironix.LumberTrack.Picking.ViewModel.CarrierMobileOrdersViewModel carrierSearchModel)
        {
            this.InitializeComponent();
            this.CarrierSearchModel = carrierSearchModel;
            Application current = Application.Current;
            this.session = (Session)((App)current).Session;
            this.Title = "Advanced Search.";
            prevStatus = !string.IsNullOrEmpty(filterModel.Status) ? filterModel.Status : string.Empty;
            prevShpNum = !string.IsNullOrEmpty(filterModel.ShipmentNum) ? filterModel.ShipmentNum : string.Empty;
            prevOrdNum = !string.IsNullOrEmpty(filterModel.OrderNum) ? filterModel.OrderNum : string.Empty;
            prevCarrier = !string.IsNullOrEmpty(filterModel.Carrier) ? filterModel.Carrier : string.Empty;
            prevPO = !string.IsNullOrEmpty(filterModel.CustomerPO) ? filterModel.CustomerPO : string.Empty;
            prevLoc = !string.IsNullOrEmpty(filterModel.Location) ? filterModel.Location : string.Empty;

            this.FilterModel = filterModel;
            this.carrierModel = new Brironix.LumberTrack.Picking.ViewModel.CarrierAdvancedSearchViewModel();
            this.carrierModel.ShipmentNum = this.prevShpNum;
            this.carrierModel.OrderNum = this.prevOrdNum;
            this.carrierModel.CustomerPO = this.prevPO;
            // An empty previous location falls back to the session's default location.
            this.carrierModel.Location = (string.IsNullOrEmpty(this.prevLoc) ? this.session.DefaultLocation : this.prevLoc);
            this.BindingContext = (object)this.carrierModel;
            this.shipNumValue.Entry.Focus();
            this.cboCarriers.Items.Insert(0, this.defaultValue);
            foreach (string carrier in (Collection<string>)this.carrierModel.Carriers)
                this.cboCarriers.Items.Add(carrier);
            this.searchIcon.Clicked += new EventHandler(this.OnSearch);
            // If the previous carrier is not in the list, IndexOf gives -1 and nothing is
            // selected. OnDisappearing and ApplySearch both treat a negative index as no
            // selection.
            this.cboCarriers.SelectedIndex = !string.IsNullOrEmpty(this.prevCarrier) ? this.cboCarriers.Items.IndexOf(this.prevCarrier) : this.cboCarriers.Items.IndexOf(this.defaultValue);
            this.cboStatus.Items.Add(this.defaultStatus);
            this.cboStatus.Items.Add("Ready");
            this.cboStatus.Items.Add("Picked");
            this.cboStatus.Items.Add("Outbound");
            this.cboStatus.Items.Add("Delivered");
            this.cboStatus.Items.Add("Assigned");
            // The picker holds display names, with the placeholder at index 0. The previous status
            // is matched against those names.
            this.cboStatus.SelectedIndex = !string.IsNullOrEmpty(this.prevStatus) ? this.cboStatus.Items.IndexOf(this.prevStatus) : this.cboStatus.Items.IndexOf(this.defaultStatus);
            this.shipNumValue.Completed += new EventHandler(this.OnSearch);
            this.ordNumValue.Entry.Completed += new EventHandler(this.OnSearch);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stores the picker's display text, placeholder included, not the one-letter code
            // ApplySearch puts on carrierModel. This lets the constructor find it again with
            // IndexOf when the page reopens.
            FilterModel.Status = cboStatus.SelectedIndex >= 0 ? cboStatus.Items[cboStatus.SelectedIndex].ToString() : defaultStatus;
            FilterModel.Carrier = cboCarriers.SelectedIndex >= 0 ? cboCarriers.Items[cboCarriers.SelectedIndex].ToString() : defaultValue;
            FilterModel.ShipmentNum = carrierModel.ShipmentNum;
            FilterModel.OrderNum = carrierModel.OrderNum;
            FilterModel.CustomerPO = carrierModel.CustomerPO;
            FilterModel.Location = carrierModel.Location;
        }

        async void OnSearch(object sender, EventArgs e)
        {
            if (session.IsWifiConnected)
            {
                // Drops repeat events while a search is in progress or after the page has already
                // closed.
                if (HasClosed)
                    return;
                this.HasClosed = true;

                if (await ApplySearch())
                {
                    await Navigation.PopAsync();
                }
                else
                {
                    this.HasClosed = false;
                }
            }
            else
            {
                // Without Wi‑Fi only the alert is shown. HasClosed is not touched, so a later
                // attempt can still run.
                await MessageBox.Alert("Please, verify your Network Connection.", false, false, true, false);
            }
        }

        #region Search Methods
        async System.Threading.Tasks.Task<bool> ApplySearch()
        {
            // A shipment number of "0" counts as no filter and is sent as an empty string. The
            // order number gets the same treatment below.
            this.carrierModel.ShipmentNum = this.carrierModel.ShipmentNum == "0" ? string.Empty : this.carrierModel.ShipmentNum;
            // A placeholder selection, or none, is sent as an empty carrier or status, which means
            // no filter.
            this.carrierModel.Carrier = this.cboCarriers.SelectedIndex < 0 || this.cboCarriers.Items[this.cboCarriers.SelectedIndex] == this.defaultValue ? string.Empty : this.cboCarriers.Items[this.cboCarriers.SelectedIndex];
            this.carrierModel.Status = this.cboStatus.SelectedIndex < 0 || this.cboStatus.Items[this.cboStatus.SelectedIndex] == this.defaultStatus ? string.Empty : this.cboStatus.Items[this.cboStatus.SelectedIndex];
            this.carrierModel.OrderNum = this.carrierModel.OrderNum == "0" ? string.Empty : this.carrierModel.OrderNum;

            // Turns the display status into the one-letter code sent with the search, e.g.
            // "Outbound" becomes "O". An empty status stays empty.
            if (this.carrierModel.Status == "Ready")
                this.carrierModel.Status = "R";
            else if (this.carrierModel.Status == "Picked")
                this.carrierModel.Status = "P";
            else if (this.carrierModel.Status == "Outbound")
                this.carrierModel.Status = "O";
            else if (this.carrierModel.Status == "Delivered")
                this.carrierModel.Status = "D";
            else if (this.carrierModel.Status == "Assigned")
                this.carrierModel.Status = "A";

            // Fills carrierModel.RootShipmentOrder from the current filter values.
            await this.carrierModel.GetRootForListView();
            // Replaces the model passed to the constructor with a fresh one that holds only the
            // new results.
            this.CarrierSearchModel = new Brironix.LumberTrack.Picking.ViewModel.CarrierMobileOrdersViewModel();
            this.CarrierSearchModel.RootShipmentOrder = this.carrierModel.RootShipmentOrder;
            // If the order list is null, the null-conditional count gives null, the comparison is
            // false, and the search counts as empty.
            if (this.CarrierSearchModel.RootShipmentOrder.ShipmentOrders.ShipmentOrder?.Count > 0)
            {
                // Picks the first CarrierMobileOrders page on the stack. It gets the filters just
                // used, with the status as its code, and a new binding context, so it shows the
                // results once this page is popped.
                Page page = ((IEnumerable<Page>)this.Navigation.NavigationStack).Where<Page>((Func<Page, bool>)(row => row.GetType() == typeof(CarrierMobileOrders))).FirstOrDefault<Page>();
                CarrierMobileOrders carrierMobileOrders = (CarrierMobileOrders)page;
                carrierMobileOrders.CarrierModelBack = this.carrierModel;
                carrierMobileOrders.ShpNum = this.carrierModel.ShipmentNum;
                carrierMobileOrders.OrderNum = this.carrierModel.OrderNum;
                carrierMobileOrders.Carrier = this.carrierModel.Carrier;
                carrierMobileOrders.Status = this.carrierModel.Status;
                carrierMobileOrders.CustomerPO = this.carrierModel.CustomerPO;
                carrierMobileOrders.Loc = this.carrierModel.Location;
                page.BindingContext = (object)this.CarrierSearchModel;
                return true;
            }
            await Common.UI.Controls.MessageBox.Alert("No records retrieved for this search. Please, try again.", false, false, false, false);
            // When nothing is found, the values are cleared and false is returned. OnSearch then
            // resets HasClosed and the page stays open.
            this.carrierModel.ClearValues();
            return false;
        }
        #endregion
    }
}
