#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
#if !WEBSOCKETS
#endif
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Behaviors;


using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Model.JSON;

using Session = Brironix.LumberTrack.Picking.Model.Session;
using HHIconButton = Brironix.LumberTrack.Common.UI.Controls.HHIconButton;

#endregion

namespace Brironix.LumberTrack.Picking.Views
{
    #region OrderMobilePage

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierMobileOrders : HHStatusBarContentPage
    {      
        #region Constructors
        public string ShpNum { get; set; }
        public string OrderNum { get; set; }
        public string Carrier { get; set; }
        public string Status { get; set; }
        public string CustomerPO { get; set; }
        public CarrierAdvancedSearchViewModel CarrierModelBack { get; set; }

        ShipmentOrder selectedOrder;
        string pickingSummary;
        CarrierMobileOrdersViewModel carrierModel;
        CarrierAdvancedSearchViewModel filterModel;
        Session session;
        public string Loc { get; set; }
        App app;        
        bool checkAvailability = false;
        IEnumerable<ShipmentOrder> shipmentOrders = null;
        bool keepProcessing;
        bool isHandlingScannedValue;
        Common.Interfaces.IUserDialogs userDialogs;
        public string ErrorLoc { get; set; }
        public event EventHandler OnSelectedOrderAdded;

        private void clearView()
        {
            this.shipNumValue.Text = string.Empty;
            UpdateItemsSource(null);
        }

        private void CarrierMobileOrdersViewModel_SendVariablesToAdvSearch()
        {
            if (!string.IsNullOrEmpty(Loc))
                filterModel.Location = Loc;
        }

        private void UpdateItemsSource(IEnumerable<ShipmentOrder> shipments)
        {
            CarrierInfoList.ItemsSource = shipments;
            shipmentOrders = shipments ?? Enumerable.Empty<ShipmentOrder>(); // a cleared list searches nothing locally
            CarrierInfoList.SelectedItem = (shipments != null)
                ? shipments.FirstOrDefault()
                : null;
        }

        public CarrierMobileOrders(CarrierMobileOrdersViewModel model)
        {
            this.InitializeComponent();
            this.filterIcon.Clicked += this.FilterIcon_Clicked;
            this.carrierModel = model;
            this.BindingContext = this.carrierModel;
            filterModel = new CarrierAdvancedSearchViewModel();
            this.CarrierInfoList.ItemTapped += this.CarrierInfoList_OnItemTapped;
            this.CarrierInfoList.SelectedItem = this.carrierModel.ShipmentOrders.FirstOrDefault();
            this.shipNumValue.Completed += this.Entry_Completed;
            this.searchButton.Clicked += this.SearchButton_Clicked;
            this.refreshIcon.Clicked += this.OnRefreshIcon;
            this.createQuickTransfer.Clicked += this.OnCreateQuickTransfer;
            this.app = (App)Application.Current;
            this.session = (Session)this.app.Session;
            this.shipNumValue.Entry.Focus();
            this.shipmentOrders=model.ShipmentOrders;
        }

        #endregion Constructors

        #region Private Members

        private async void OnCreateQuickTransfer(object sender, EventArgs e)
        {
            await (new ViewModelNavigation()).CreateQuickTransferAndNavigate(this.session,
                                                                             new Action<object, string>(this.OnTransferCreating),
                                                                             new Action<object, string>(this.OnTransferCreated));
            this.carrierModel.ShipmentOrders = null;
            UpdateItemsSource(null);
        }

        private void OnTransferCreating(object sender, string e)
        {
            keepProcessing = true;
        }

        private async void OnTransferCreated(object sender, string e)
        {
            await Helpers.InvokeOnMainThreadAsync(async () =>
            {
                await GetScannedValue();
            }
                );
        }

        private async void OnRefreshIcon(object sender, EventArgs e)
        {
            await this.GetScannedValue();
        }

        protected override async void OnAppearing()
        {
            if (this.carrierModel.ShipmentFound || !this.carrierModel.searchFromCarrierInfo)
                return;

            this.shipNumValue.Entry.Text = Loc;
            await this.GetScannedValue();
            base.OnAppearing();
            this.shipNumValue.Entry.Focus();
        }

        private async void Entry_Completed(object sender, EventArgs e)
        {
            //Clear the data from order's view.
            this.app.SelectedOrder = null;
            this.app.SelectedShipment = null;
            this.app.InvokeOnMainThread(() => UpdateItemsSource(null));

            await GetScannedValue();
        }

        private async void CarrierInfoList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (keepProcessing)
                return;

            bool found = false;
            selectedOrder = e.Item as ShipmentOrder;

            if (this.app.SelectedShipment == null)
            {
                this.carrierModel.SelectedShipment = this.carrierModel.ShipmentOrders.FirstOrDefault();
                this.session.SelectedShipment = this.carrierModel.ShipmentOrders.FirstOrDefault();
                this.app.SelectedShipment = this.carrierModel.ShipmentOrders.FirstOrDefault();
            }

            var bundleOrders = this.carrierModel.ShipmentOrders.Where(s => s.Bundle == selectedOrder.Bundle);

            foreach (var orderItem in bundleOrders)
            {
                this.ShpNum = "Shp-" + (orderItem as ShipmentOrder).Number;
                this.OrderNum = (orderItem as ShipmentOrder).OrderNum.ToString();
                this.Carrier = (orderItem as ShipmentOrder).CarrierID;
                this.Status = (orderItem as ShipmentOrder).StatusInfo.Description;
                this.CustomerPO = (orderItem as ShipmentOrder).Customer.PONum;
                if (!found)
                {
                    session.SelectedCarrier = (orderItem as ShipmentOrder).CarrierCode;
                    this.session.SelectedShipment = (orderItem as ShipmentOrder);
					App.Shipment =(ShipmentOrder)(orderItem);
					app.SelectedShipment = ((ShipmentOrder)(orderItem));
                    found = true;
                }
                this.session.SelectedOrder = (orderItem as ShipmentOrder);
                app.ProcessRequestGroup.Orders.Add(((ShipmentOrder)(orderItem)));
                EventHandler handler = OnSelectedOrderAdded;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
            if (selectedOrder != null)
                await GoToSelectedOrder(this.selectedOrder, PickingMainModulOptions.ShpViewOptions.OrderDetail);

        }

        private async void FilterIcon_Clicked(object sender, EventArgs e)
        {
            string ship = this.shipNumValue.Text;
            session.SelectedShipment = null;
            CarrierSearchWithFiltersPage aSearch = new CarrierSearchWithFiltersPage(this.filterModel, this.carrierModel);
            this.CarrierMobileOrdersViewModel_SendVariablesToAdvSearch();

            await Navigation.PushAsync(aSearch);
        }

        private async Task GetScannedValue()
        {
            keepProcessing = true;
            if (App.IsBusy == true)
                return;
            App.IsBusy = true;
            Loader.DisplayLoader("Processing..", Helpers.InvokeOnMainThreadAsync(async () =>
           {
               this.carrierModel.SelectedShipment = null;
               this.app.SelectedShipment = null;
               this.session.SelectedShipment = null;
               app.SelectedPkgCtrlNum = null;
               app.ProcessRequestGroup = new ProcessRequestGroup();

               this.carrierModel.ShipmentOrders = null;
               this.app.InvokeOnMainThread(() => UpdateItemsSource(null));

               var ent = (this.shipNumValue.Entry.Text ?? string.Empty).Trim();

               if (string.IsNullOrWhiteSpace(ent))
               {
                   App.IsBusy = false;
                   return;
               }

               if (ent.Length > 25)
               {
                   var message = Helpers.GetResource("MSGID_SERVICE_BROKER_UNABLE_TO_CONNECT");
                   var strTimeout = Helpers.GetResource("Carrier_MaxChars");
                   if (userDialogs == null)
                       userDialogs = DependencyService.Get<Common.Interfaces.IUserDialogs>();
                   await userDialogs.Alert(message + "  " + strTimeout,
                                           Helpers.GetResource("LBL_FailureToGetData"),
                                           Helpers.GetResource("BTN_OK"));
                   this.app.ExceptionWorkflowHappened = true;
                   UiHelpers.CloseLoader();
                   return;
               }
               else
               {
                   this.ErrorLoc = null;
                   await ValidateAndSearchForOrder();
                   UiHelpers.CloseLoader();
               }
               
               return;

           }), progressText: Helpers.GetResource("ProgressDialog_UpdateContent"), backgroundColor: Color.Gray,backgroundOpacity: 0.2);
            keepProcessing = false;
            App.IsBusy = false;
        }



        #endregion Private Members
    }

    #endregion OrderMobilePage

}
