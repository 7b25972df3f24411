/*
 * Shows a list of sales orders bound to the picking order header view model and lets the user scan
 * or type an order value. The constructor preselects the first order, wires the tap,
 * entry-completed and search handlers, and reads the session from the running App. When the page
 * appears, focus is moved to the order entry. GetSelectedDetails replaces the list's contents with
 * the item summary loaded for the current OrderNum and ShpNum.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SalesOrderDetailsSummary = Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetailsSummary;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSalesOrders : HHStatusBarContentPage
    {
        #region Properties
        public Session session;
        private PickingOrderHeaderViewModel OrderModel { get; set; }

        private PickingOrderDetailsSummaryViewModel SumViewMod;
        private double OrderNum { get; set; }
        private double ShpNum { get; set; }
        ObservableCollection<Grouping<string, SalesOrderDetailsSummary.Result1>> ItemGrouped;
        private string ordShipValue { get; set; }

        private bool IsSummaryView;

        #endregion
        public PickingSalesOrders(PickingOrderHeaderViewModel model)
        {
            InitializeComponent();
            Title = "Sales Orders";

            OrderModel = model;
            this.BindingContext = OrderModel;

            // When OrdersList is null, the lifted comparison gives false, so a first item is
            // preselected only for a non-empty list.
            if (model.OrdersList?.Count > 0)
            {
                SalesOrdersList.SelectedItem = model.OrdersList.FirstOrDefault();
            }

            SalesOrdersList.ItemTemplate = new DataTemplate(new dz { parentValues = new object[] { SalesOrdersList, this } }.LoadDataTemplate);
            SalesOrdersList.ItemTapped += OnSalesOrderListItemClicked;
            OrdNumValue.Entry.Completed += async (s, e) => await InitializeValueEntryAsync();
            searchButton.Clicked += OnSearchClicked;

            var currentApplication = ((App)Xamarin.Forms.Application.Current);
            // The cast throws InvalidCastException if the current application or its Session is
            // not of the expected type.
            session = (Session)currentApplication.Session;

        }
        /// <summary>
        /// Method that gets called on page appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            sckLytOrdVal.Focused += SckLytOrdVal_Focused; ;
            // Focusing is queued on the main thread, so the scan entry takes focus once the
            // appearing work has run.
            Device.BeginInvokeOnMainThread(() => { OrdNumValue.Entry.Focus(); });
        }
        /// <summary>
        /// Metod to focus on scan  enrty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SckLytOrdVal_Focused(object sender, FocusEventArgs e)
        {
            OrdNumValue.Focus();
        }
        /// <summary>
        /// Method to fetch the Details of the selected data
        /// </summary>
        public async Task GetSelectedDetails()
        {
            // OrderNum and ShpNum must hold the wanted order and shipment before this call, and
            // each call replaces the previous summary view model.
            SumViewMod = new PickingOrderDetailsSummaryViewModel(OrderNum, ShpNum);
            await SumViewMod.GetOrdDetailsSum();
            // If any level of the result chain is null, the list is cleared rather than left
            // showing older rows.
            if (SumViewMod.RootItemSum?.SalesOrderItemSummary?.result1 != null)
            {
                ((ListView)SalesOrdersList).ItemsSource = SumViewMod.RootItemSum.SalesOrderItemSummary.result1;
            }
            else
                ((ListView)SalesOrdersList).ItemsSource = null;
        }
    }
}
