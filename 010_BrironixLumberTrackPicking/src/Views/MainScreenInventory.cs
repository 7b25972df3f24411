/*
 * Serves as the inventory main menu. Buttons either open a header search dialog (work-order
 * consumption, tag query, category, untag) or load data and push the shipping, sales order,
 * receiving or signature page. The constructor must run in order: build the view model and search
 * view models, create the async actions, let DisplaySearchBox hand those actions to the search
 * view models and build the search bars, then subscribe the button and bar events. ProType holds
 * the category search text across navigation. Most network work is gated by ValidateConnectivity,
 * and an AggregateException carrying a PickingRemoteException resets the whole app.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Utils;
using Action = System.Action;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using static Brironix.LumberTrack.Picking.Helper.CategoriesSequences;
using Brironix.LumberTrack.Common.UI.Interfaces;
using System.Xml.Serialization;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Objects;
using SalesOrdersShipmentHeader = Brironix.LumberTrack.Picking.Model.JSON.SalesOrdersShipmentHeader;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class MainScreenInventory : HHStatusBarContentPage
    {
        /// <summary>
        /// Page BindingContext; its Shipping, Query, Categ and UnTag search view models hold the
        /// SearchText each action reads and the delegates each search bar invokes.
        /// </summary>
        public MainScreenInventoryViewModel mainViewModel;
        /// <summary>
        /// Created in DisplaySearchBox over the shipping view model with a numeric keyboard;
        /// Consumption_Clicked pushes a copy of it rather than this instance.
        /// </summary>
        private HHHeaderSearchBar searchBar;
        private HHHeaderSearchBar searchBarQuery;
        private HHHeaderSearchBar searchBarUnTag;
        private HHHeaderSearchBar searchBarCateg;
        /// <summary>
        /// Constructor lambdas passed to the search view models as search or cancel delegates; the
        /// focus actions, built in DisplaySearchBox, are handed to PushDialogAsync for the matching
        /// bar.
        /// </summary>
        private Action action;
        private Action actionQuery;
        private Action actionCateg;
        private Action actionFocus;
        private Action actionUnTag;
        private Action actionFocusQuery;
        private Action actionFocusCateg;
        private Action actionFocusUntag;
        /// <summary>
        /// Taken from the App in the constructor; ProductType seeds ProType and IsWifiConnected is
        /// the only thing ValidateConnectivity checks.
        /// </summary>
        private Session session;
        /// <summary>
        /// Category search text kept between visits: saved in OnDisappearing, restored in
        /// OnAppearing and normalised from null to empty before it reaches SearchText.
        /// </summary>
        private string ProType;
        private ObservableCollection<LabelValues> Labels;
        private ObservableCollection<string> cboCat1items;
        private ObservableCollection<string> cboCat2items;
        private ObservableCollection<string> cboCat3items;
        private ObservableCollection<string> cboCat4items;
        private ObservableCollection<string> cboCat5items;
        private ObservableCollection<string> cboCat6items;
                        
        /// <summary>
        /// Filled by SalesOrders_Clicked from the order header request and then checked for errors
        /// and orders.
        /// </summary>
        public SalesOrdersShipmentHeader.RootOrderHeader RootOrder { get; set; }


        public MainScreenInventory()
        {
            InitializeComponent();
            // Both casts assume the running Application is App and its Session is a Session;
            // anything else throws InvalidCastException here.
            session = (Session)((App)Application.Current).Session;
            ProType = session.ProductType;
            // Init with new data context
            mainViewModel = new MainScreenInventoryViewModel();
            // Assign data context
            BindingContext = mainViewModel;            
            // actionCateg is still null at this point, so the category search delegate set inside
            // ImplementSearch is null until DisplaySearchBox assigns it again below.
            ImplementSearch();            

            // Category search: upper-cases the text, builds the config view model to see whether
            // any labels come back, and only then pushes the config page with the same text and
            // option; otherwise the view model's error message is shown.
            actionCateg = async () =>
            {
                if (await ValidateConnectivity())
                {
                    IsProcessing = true;
                    try
                    {
                        // SearchText starts non-null because ImplementSearch and DisplaySearchBox
                        // replace a null ProType with an empty string before assigning it.
                        var categModuleInfo = new QueryTagCategoriesConfigViewModel(mainViewModel.CategSearchViewModel.SearchText.ToUpper(),
                            TagCategConfigOptions.Main);

                        if (categModuleInfo.Labels.Any())
                            await Navigation.PushAsync(new QueryTagCategoriesConfig(mainViewModel.CategSearchViewModel.SearchText.ToUpper(),
                                TagCategConfigOptions.Main));
                        else
                            await MessageBox.Show(categModuleInfo.ErrorMessage);
                    }
                    catch (AggregateException ae)
                    {
                        // Other inner exception types are swallowed here; either way execution
                        // continues and IsProcessing is cleared.
                        if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                        {
                            (Application.Current as ILumberTrackApp).Reset();
                        }
                    }
                    IsProcessing = false;
                }
            };

            // Tag query: closes the dialog, loads tag info, then shows the server message on
            // errors or plays the success sound and opens the detail page.
            actionQuery = async () =>
            {
                // Read once so the same text feeds both the lookup and the QueryTagInfo page.
                var return_text_input_query = mainViewModel.QuerySearchViewModel.SearchText;
                if (await ValidateConnectivity())
                {
                    await PopDialogAsync();

                    IsProcessing = true;
                    try
                    {
                        /// Uses the method from Tag Picking logic to load the tag info, when passing a non found tag it send error from Brironix (as expected)
                        var tagInfo = new QueryTagInfoViewModel(return_text_input_query);
                        // Validates if it has errors on connectivity resolves otherwise displays info                
                        if (tagInfo.RootTagInfo.errors.Count > 0)
                        {
                            await MessageBox.Alert(tagInfo.RootMessage);
                        }
                        else
                        {
                            SoundPlayer.PlaySuccess();
                            await Navigation.PushAsync(new QueryTagInfo(return_text_input_query));
                        }
                        // Cleared on both the error and the success path, so the next dialog opens
                        // empty.
                        mainViewModel.QuerySearchViewModel.SearchText = string.Empty;
                    }
                    catch (AggregateException ae)
                    {
                        if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                        {
                            (Application.Current as ILumberTrackApp).Reset();
                        }
                    }
                    IsProcessing = false;
                }
            };

            // Work-order entry. The numeric text selects the path: "1234" parses to 1234 and is
            // looked up, while empty or non-numeric text becomes 0 and opens ConsumptionMainModule
            // for a new order. The "New  Order" cancel button runs this same action.
            action = async () =>
            {
                var return_text_input_shipping = mainViewModel.ShippingSearchViewModel.SearchText;
                if (await ValidateConnectivity())
                {
                    await PopDialogAsync();

                    IsProcessing = true;
                    var modelViewModule = new ConsumptionMainModuleViewModule();
                    double par_test_wor = 0;
                    // TryParse uses the current culture; a failed parse and the input "0" both
                    // give 0 and take the new-order branch.
                    double test_double = double.TryParse(return_text_input_shipping, out par_test_wor) ? par_test_wor : 0;

                    var wor_par = test_double;

                    if ( wor_par != 0)
                    {
                        modelViewModule.WOnum = wor_par;

                        await modelViewModule.GetWorOrderInfo();

                        // Three outcomes: neither resultOK nor Completed gives "No records found";
                        // Completed gives the completed message even when resultOK is true;
                        // otherwise the module opens with the loaded work order.
                        if (!modelViewModule.resultOK && !modelViewModule.Completed)
                        {
                            await MessageBox.Alert("No records found.", forceToast: false);
                            mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                        }
                        else if (modelViewModule.Completed == true)
                        {
                            await MessageBox.Alert("Work Order " + wor_par + " is already completed. Please try a different one.", forceToast: false);
                            mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                        }
                        else
                        {
                            await Navigation.PushAsync(new ConsumptionMainModule(modelViewModule));
                            mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                        }
                    }
                    else
                    {
                        // Called without await before navigation; the search text is cleared
                        // before the page is pushed.
                        modelViewModule.ValidateListOrderHeader();
                        mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                        await Navigation.PushAsync(new ConsumptionMainModule(modelViewModule));
                    }
                    IsProcessing = false;
                    modelViewModule = null;
                }
            };

            // Untag search: asks the delete view model to unpick the entered tag. There is no
            // connectivity check and no processing indicator on this path.
            actionUnTag = async () =>
            {
                var text = mainViewModel.UnTagSearchViewModel.SearchText;

                try
                {
                    var mobilePickingitem = new MobilePickingItemDeleteViewModel("0", text);
                    if (mobilePickingitem.RootMobilePickingItem.HasErrors())
                    {
                        // Throwing sends the first server error message to the same alert used for
                        // any other failure.
                        throw new Exception(mobilePickingitem.RootMobilePickingItem.errors.FirstOrDefault()._errorMsg);
                    }
                    // Shown only when the delete result has no errors; the untag dialog stays open
                    // for the next tag.
                    await MessageBox.Alert("Tag " + text + " has been unpicked");
                }
                catch (Exception ex)
                {
                    await MessageBox.Alert(ex.Message);
                }
            };

            // Must run before the subscriptions below, because it creates the search bars they
            // attach to.
            DisplaySearchBox();

            shipping.Clicked += Shipping_Clicked;
            salesOrders.Clicked += SalesOrders_Clicked;
            receiving.Clicked += Receiving_Clicked;
            signature.Clicked += Signature_Clicked;

            // Only searchBar and searchBarQuery get Completed handlers; the category bar is
            // handled at its own line and the untag bar relies on its view model's
            // OnSearchDelegate.
            searchBar.Completed += SearchBar_Completed;
            searchBarQuery.Completed += SearchBarQuery_Completed;
            searchBar.Close += SearchBar_Close;
            searchBarCateg.Close += SearchBar_Close;
            searchBarUnTag.Close += OnSearchBarUnTagClose;
            searchBarCateg.Completed += SearchBarCateg_Completed;
            consumption.Clicked += Consumption_Clicked;
            query.Clicked += Query_Clicked;
            // The categories button opens the category search dialog.
            categories.Clicked += ScanTagsIcon_Clicked;
        }

        /// <summary>
        /// Loads open sales order headers and opens the sales order list, or reports network
        /// trouble, a server error or an empty result, checked in that order.
        /// </summary>
        private async void SalesOrders_Clicked(object sender, EventArgs e)
        {
            try
            {
                await SetProcessingAsync(true);

                if (await ValidateConnectivity())
                {
                    var salesOrdersViewModel = new PickingOrderHeaderViewModel(new SalesOrdersShipmentHeader.OrderHeader());
                    // Result waits synchronously, so a failure inside GetOrdHeader arrives wrapped
                    // in an AggregateException, the type the first catch filters on.
                    RootOrder = salesOrdersViewModel.GetOrdHeader().Result;

                    if (salesOrdersViewModel.HasNetworkIssues)
                    {
                        await MessageBox.Alert(salesOrdersViewModel.ServerResponseErrorMessage);
                    }
                    else if (RootOrder.errors.Any())
                    {
                        await MessageBox.Alert(RootOrder.errors.FirstOrDefault()._errorMsg);
                    }
                    else if (RootOrder.SalesOrders.OrderHeader.Any())
                    {
                        // The list is copied into a new collection, and the due dates are
                        // rewritten in that copy before the page is built.
                        salesOrdersViewModel.OrdersList = new ObservableCollection<SalesOrdersShipmentHeader.OrderHeader>(RootOrder.SalesOrders.OrderHeader);
                        foreach (var order in salesOrdersViewModel.OrdersList)
                        {
                            // Parsed with the current culture and stored back as two-digit month,
                            // day and four-digit year text. An unparsable value throws
                            // FormatException, which reaches the general catch and resets the app.
                            order.duedate = Convert.ToDateTime(order.duedate).ToString("MM/dd/yyyy");
                        }
                        
                        var salesorders = new PickingSalesOrders(salesOrdersViewModel);
                        await Navigation.PushAsync(salesorders);
                    }
                    else
                    {
                        await MessageBox.Show("No data available");
                    }
                }
                // Skipped when an exception is thrown; both catch blocks reset the app instead.
                await SetProcessingAsync(false);
            }
            catch (AggregateException ae) when (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
            {
                // The filter has already required a PickingRemoteException, so this check always
                // passes. Exceptions without one fall to the general catch, so every exception
                // here ends in Reset.
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
            catch (Exception)
            {
                (Application.Current as ILumberTrackApp).Reset();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Restores the category text saved when the page last disappeared, so edits survive
            // visits to other pages.
            mainViewModel.CategSearchViewModel.SearchText = ProType;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Captures whatever the user left in the category search before leaving.
            ProType = mainViewModel.CategSearchViewModel.SearchText;

        }

        private void SearchBarCateg_Completed(object sender, bool e)
        { 
            try
            {
                // The try covers only the synchronous start of the async lambda; remote errors
                // after its first await are handled by the lambda's own catch.
                actionCateg?.Invoke();
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        private void ImplementSearch()
        {
            // Builds the search view models before they are configured below.
            mainViewModel.ImplementSearchBar(MainScreenInventoryViewModel.MenuOptions.Consumption);
            mainViewModel.CategSearchViewModel.CancelText = "Close";
            mainViewModel.CategSearchViewModel.OnCancelDelegate = () =>
            {
                // The delegate is a plain Action, so the dialog pop is started without being
                // awaited.
                PopDialogAsync();
            };

            mainViewModel.CategSearchViewModel.OnSearchDelegate = actionCateg;
            if (string.IsNullOrEmpty(ProType))
            {
                ProType = string.Empty;
            }
            // Seeds the category search with the session's product type, or empty text when it has
            // none.
            mainViewModel.CategSearchViewModel.SearchText = ProType;
        }

        private async void ScanTagsIcon_Clicked(object sender, EventArgs e)
        {
            /// If no connection error uses the component search box to retrieve Tag info basic
            try
            {
                // On a remote exception the catch resets the app, so IsProcessing is only cleared
                // on the normal path.
                IsProcessing = true;
                if (await ValidateConnectivity())
                {
                    // Resets the text to ProType, replacing anything typed and abandoned since the
                    // page last disappeared.
                    mainViewModel.CategSearchViewModel.SearchText = this.ProType;
                    await this.PushDialogAsync(searchBarCateg, actionFocusCateg, DialogMode.Header);
                }
                IsProcessing = false;
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        private void DisplaySearchBox()                        
        {
            try
            {
                // Calls ImplementSearchBar again with the same option before wiring every search
                // view model; the category settings are repeated now that actionCateg exists.
                mainViewModel.ImplementSearchBar(MainScreenInventoryViewModel.MenuOptions.Consumption);
                // The cancel button doubles as "New  Order" by running the same action as search,
                // which with empty text takes the new-order branch.
                mainViewModel.ShippingSearchViewModel.CancelText = "New  Order";
                mainViewModel.ShippingSearchViewModel.OnCancelDelegate = action;
                mainViewModel.ShippingSearchViewModel.OnSearchDelegate = action;
                mainViewModel.QuerySearchViewModel.CancelText = "Close";
                mainViewModel.QuerySearchViewModel.OnCancelDelegate = () =>
                {
                    PopDialogAsync();
                };
                mainViewModel.QuerySearchViewModel.OnSearchDelegate = actionQuery;
                mainViewModel.CategSearchViewModel.CancelText = "Close";
                mainViewModel.CategSearchViewModel.OnCancelDelegate = () =>
                {
                    PopDialogAsync();
                };
                mainViewModel.CategSearchViewModel.OnSearchDelegate = actionCateg;
                if (string.IsNullOrEmpty(ProType))
                {
                    ProType = string.Empty;
                }
                mainViewModel.CategSearchViewModel.SearchText = ProType;
                mainViewModel.UnTagSearchViewModel.OnSearchDelegate = actionUnTag;
                mainViewModel.UnTagSearchViewModel.CancelText = "Close";
                mainViewModel.UnTagSearchViewModel.OnCancelDelegate = () => { PopDialogAsync(); };

                // The category bar is the only one built with false as the second argument.
                searchBar = new HHHeaderSearchBar(mainViewModel.ShippingSearchViewModel, true);
                searchBarQuery = new HHHeaderSearchBar(mainViewModel.QuerySearchViewModel, true);
                searchBarUnTag = new HHHeaderSearchBar(mainViewModel.UnTagSearchViewModel, true);
                searchBarCateg = new HHHeaderSearchBar(mainViewModel.CategSearchViewModel, false);

                // Numeric input suits action, which parses the entry as a number and treats
                // anything else as 0.
                searchBar.Keyboard = Keyboard.Numeric;


                // Focus actions read the fields when they run, so they target the bars created
                // just above.
                actionFocus = () => { searchBar.Focus(); };
                actionFocusQuery = () => { searchBarQuery.Focus(); };
                actionFocusCateg = () => { searchBarCateg.Focus(); };
                actionFocusUntag = () => { searchBarUnTag.Focus(); };

            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        private async void Query_Clicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);
            await SetProcessingAsync(false);
            // No connectivity check before opening; actionQuery performs it when the query is
            // submitted.
            await CallActionQuerySearchBar();
        }

        private async void Consumption_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A fresh bar sharing the shipping view model and keyboard. Its Completed event is
                // not subscribed, so submitting goes through the view model's OnSearchDelegate,
                // which is action.
                var newSearchBar = new HHHeaderSearchBar(searchBar.ViewModel, true)
                {
                    Keyboard = searchBar.Keyboard
                };
                await this.PushDialogAsync(newSearchBar, actionFocus, DialogMode.Header);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        void SearchBar_Completed(object sender, bool e)
        {
            try
            {
                action?.Invoke();
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        void SearchBarQuery_Completed(object sender, bool e)
        {
            try
            {
                actionQuery?.Invoke();
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        public Task<ObservableCollection<string>> GetValuesForSequence(string seq)
        {
            // Resolves the platform implementation through DependencyService on every call and
            // returns its task unchanged.
            return DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence(seq);
        }

        /// <summary>
        /// Public entry used by Query_Clicked to open the tag query dialog with focus on its bar.
        /// </summary>
        public async Task CallActionQuerySearchBar()
        {
            try
            {
                await this.PushDialogAsync(searchBarQuery, actionFocusQuery, DialogMode.Header);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        private async void Signature_Clicked(object sender, EventArgs e)
        {
            try
            {
                await SetProcessingAsync(true);
                if (await ValidateConnectivity())
                {
                    // The view model is constructed on a thread-pool thread; the driver flag is
                    // set before the capture page receives it.
                    var signatureViewModel = await Task.Run(() => new SignatureCaptureViewModel());
                    signatureViewModel.IsDriver = true;
                    await Navigation.PushAsync(new SignatureCapturePage(signatureViewModel));
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
            finally
            {
                // The finally clears processing on every path, including after a reset.
                await SetProcessingAsync(false);
            }
        } 

        private async void Shipping_Clicked(object sender, EventArgs e)
        {
            try
            {
                await SetProcessingAsync(true);
                if (await ValidateConnectivity())
                {
                    // Constructed on a thread-pool thread; any error in the result shows
                    // ResultMessage instead of opening the orders page.
                    var carrierModel = await Task.Run(() => new CarrierMobileOrdersViewModel());

                    if (carrierModel.RootShipmentOrder.errors.Any())
                    {
                        await MessageBox.Show(carrierModel.ResultMessage);
                    }
                    else
                    {
                        var carrierModelView = new CarrierMobileOrders(carrierModel);
                        await Navigation.PushAsync(carrierModelView);
                    }
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }

        }

        private async void SearchBar_Close(object sender, bool e)
        {
            // Shared by the shipping and category bars' Close events.
            await PopDialogAsync();
        }
        
        private async void OnSearchBarUnTagClose(object sender, bool e)
        {
            await PopDialogAsync();
        }
        /// <summary>
        /// Connectivity here means only session.IsWifiConnected. The check runs inside Task.Run,
        /// and when Wi-Fi is off it shows the network alert there and returns false.
        /// </summary>
        private async Task<bool> ValidateConnectivity()
        {
            return await Task.Run(async () => {
                var hasInternetConnection = false;

                if (session.IsWifiConnected)
                {
                    hasInternetConnection = true;
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.");
                }
                return hasInternetConnection;
            });
        }

        /// <summary>
        /// Opens the untag search dialog with focus on its bar when connected; actionUnTag does the
        /// work on submit.
        /// </summary>
        private async void OnUntagClicked(object sender, EventArgs e)
        {
            try
            {
                IsProcessing = true;
                if (await ValidateConnectivity())
                {
                    await this.PushDialogAsync(searchBarUnTag, actionFocusUntag, DialogMode.Header);
                }
                IsProcessing = false;
            }
            catch (AggregateException ae)
            {
                if (ae.InnerExceptions.Where(c => c is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
        }

        /// <summary>
        /// Fetches purchase order receipts and opens the receiving page, or shows ResultMessage
        /// when errors come back.
        /// </summary>
        private async void Receiving_Clicked(object sender, EventArgs e)
        {
            // Unlike the other handlers there is no catch, so exceptions are not turned into a
            // Reset here; the finally still clears processing.
            try
            {
                await SetProcessingAsync(true);
                if (await ValidateConnectivity())
                {
                    var receivingViewModel = new ReceivingViewModel();
                    await receivingViewModel.GetReceiptsAsync();

                    if (receivingViewModel.PurchaseOrderReceiptResult.errors.Any())
                    {
                        await MessageBox.Show(receivingViewModel.ResultMessage);
                    }
                    else
                    {
                        var receivingModelView = new ReceivingPage(receivingViewModel);
                        await Navigation.PushAsync(receivingModelView);
                    }
                    receivingViewModel = null;
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }

        }
    }
}
