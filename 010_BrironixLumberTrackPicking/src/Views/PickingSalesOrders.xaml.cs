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

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSalesOrders : HHStatusBarContentPage
    {
        #region Properties
        public Session session;
        private PickingOrderHeaderViewModel OrderModel { get; set; }

        PickingOrderDetailsViewModel OrdDetailsModel;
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

            // The first order is preselected only when the model already has orders.
            if (model.OrdersList?.Count > 0)
            {
                SalesOrdersList.SelectedItem = model.OrdersList.FirstOrDefault();
            }

            SalesOrdersList.ItemTapped += SalesOrdersList_ItemTapped;
            OrdNumValue.Entry.Completed += Entry_Completed;
            searchButton.Clicked += SearchButton_Clicked;

            var currentApplication = ((App)Xamarin.Forms.Application.Current);
            session = (Session)currentApplication.Session;

        }
        /// <summary>
        /// Method that gets called on page appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance adds the handler again, so after returning from details it runs once
            // per appearance.
            sckLytOrdVal.Focused += SckLytOrdVal_Focused; ;
            // Focus is deferred to the main thread so it lands after the page is shown, ready for
            // a scan.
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
        /// Method to search order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(OrdNumValue.Text))
                await SearchValue();
        }
        /// <summary>
        /// Method to search order from Order entry form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Entry_Completed(object sender, EventArgs e)
        {
            //to search the order from Order entry form
            if (!string.IsNullOrWhiteSpace(OrdNumValue.Text))
                await SearchValue();
        }
        private async Task SearchValue()
        {
            //do not perform actions when text is empty - stop application from crashing
            string valStr;
            // Trimmed length never exceeds the full length, so this test always holds and the text
            // is always trimmed.
            if (OrdNumValue.Text.Length - OrdNumValue.Text.Trim().Length >= 0)
            {
                valStr = OrdNumValue.Text.Trim() ?? "";
            }
            else
            {
                valStr = OrdNumValue.Text ?? "";
            }
            #region get input type
            if (await OrdNumValue.GetLocalized(session.PlantID, 5) == "Order")
            {
                if (valStr.Contains("-"))
                {
                    OrderNum = Convert.ToDouble(valStr.Split('-')[0]);
                    ShpNum = Convert.ToDouble(valStr.Split('-')[1]);
                    // The pair is sent with a trailing "|", e.g. "12-3|"; the tap handler rebuilds
                    // it without the bar.
                    ordShipValue = OrderNum + "-" + ShpNum + "|";
                    // An order-shipment pair shows the shipment summary list instead of the order
                    // list, and the order query below is skipped.
                    await GetSelectedDetails();
                    return;
                }
                else
                {
                    double retValue;
                    if (double.TryParse(valStr, out retValue))
                        OrderNum = retValue;
                    else
                        OrderNum = 0;
                    ShpNum = 0;
                }
            }
            else if (await OrdNumValue.GetLocalized(session.PlantID, 5) == "Data Entry")
                ordShipValue = OrdNumValue.Text;
            else
                ordShipValue = OrdNumValue.Text;
            #endregion
            // Only a positive OrderNum is sent as a number; otherwise ordShipValue is sent, which
            // may still hold the value from an earlier search.
            await OrdDetailsModel.GetOrderDetails(OrderNum > 0 ? OrderNum.ToString() : ordShipValue);
            if (OrdDetailsModel.ordHdrList.Result1 != null)
                ((ListView)SalesOrdersList).ItemsSource = OrdDetailsModel.ordHdrList.Result1;
            else
                ((ListView)SalesOrdersList).ItemsSource = null;
        }

        /// <summary>
        /// Method to fetch the Details of the selected data
        /// </summary>
        public async Task GetSelectedDetails()
        {
            // Like the order search, a zero OrderNum falls back to the ordShipValue string.
            await SumViewMod.GetOrderSummaryDetails(OrderNum > 0 ? OrderNum.ToString() : ordShipValue);
            if (SumViewMod.ordSumHdrList?.Result1 != null)
            {
                ((ListView)SalesOrdersList).ItemsSource = SumViewMod.ordSumHdrList.Result1;
            }
            else
                ((ListView)SalesOrdersList).ItemsSource = null;
        }
        /// <summary>
        /// Handles the List View Tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SalesOrdersList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var valStr = OrdNumValue.Text.Trim();
            // While the entry holds a pair, tapping a row only reloads the summary list and never
            // opens picking details.
            if (valStr.Contains("-"))
            {
                OrderNum = Convert.ToDouble(valStr.Split('-')[0]);
                ShpNum = Convert.ToDouble(valStr.Split('-')[1]);
                ordShipValue = OrderNum + "-" + ShpNum;
                await GetSelectedDetails();
                return;
            }

            // Only order rows open details; summary rows are ignored here.
            if (e != null && e.Item is SalesOrders.Result1 salData)
            {
                // The tapped release number is used as the shipment number, paired with the
                // OrderNum from the last search rather than from the tapped row.
                ShpNum = salData.OrderRel_RelNum;
                await Navigation.PushAsync(new PickDetails(OrderNum, ShpNum));
            }
        }
    }
}
