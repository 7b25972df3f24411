namespace Brironix.LumberTrack.Picking.Views;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Picking.Rest;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.ViewModel.TagActionTypes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

/// <summary>
/// This is the Picking Sales Order Detail Page in the Picking app.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PickingSalesOrderDetails : LumberTrack.Common.UI.Controls.HHStatusBarContentPage
{
    #region Field Declarations

    private Action action;
    private Session session;

    /// <summary>
    /// The header search bar variable.
    /// </summary>
    private StagingAddTagCustomSearch searchBar;

    /// <summary>
    /// The action focus.
    /// </summary>
    private Action actionFocus;

    /// <summary>
    /// The search text.
    /// </summary>
    private string searchText;
    private double OrdNum;
    private double ShpNum;
    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// The picking sales order details.
    /// </summary>
    /// <param name="detailsModel">
    /// The details connect Modal.
    /// </param>
    public PickingSalesOrderDetails(object detailsModel)
    {
        this.InitializeComponent();
        var app = (App)App.Current;
        this.session = (Session)app.Session;

        // IsPickingSummary decides the whole page layout. It is compared upper-cased, so "yes" and
        // "Yes" both choose the grouped summary view, and any other value takes the per-line
        // detail view. The value must not be null.
        if (this.session.IsPickingSummary.ToUpper() == "YES")
        {
            GridHeader.IsVisible = false;
            GridShpLab.IsVisible = true;
            this.DetailsSummaryModel = (PickingOrderDetailsSummaryViewModel)detailsModel;
            this.OrdNum = DetailsSummaryModel.OrdNum;
            this.ShpNum = DetailsSummaryModel.ShpNum;
            this.Title = "Order Details";

            if (DetailsSummaryModel.ItemsGrouped.Any())
            {
                // Grouping bindings and the header template are set only once. Later refreshes in
                // TagProcess and UpdateLabelsSum check the same flag, so they only swap
                // ItemsSource and do not rebuild the template.
                if (!this.SalesOrderDetailsList.IsGroupingEnabled)
                {
                    this.SalesOrderDetailsList.GroupShortNameBinding = new Binding("Key");
                    this.SalesOrderDetailsList.IsGroupingEnabled = true;
                    this.SalesOrderDetailsList.GroupDisplayBinding = new Binding("Value");

                    this.SalesOrderDetailsList.GroupHeaderTemplate = new DataTemplate(typeof(PickingGroupingTemplate))
                    {
                        Bindings = { { Label.TextProperty, new Binding("Value") } }
                    };
                }

                // In summary mode the list binds to grouped items: each group's Key is the short
                // name and its Value is the header text. If ItemsGrouped is empty, the list and
                // labels keep their XAML defaults.
                this.SalesOrderDetailsList.ItemsSource = DetailsSummaryModel.ItemsGrouped;
                this.SummaryLabelValue.Text = DetailsSummaryModel.SummaryLabel;
                // The ship and order numbers are doubles, so whole values print without decimals,
                // e.g. 12 shows as "Shp#: 12".
                this.ShipLabel.Text = $"Shp#: {DetailsSummaryModel.ShpNum}";
                this.ShipValue.Text = $"Ord#:{DetailsSummaryModel.OrdNum}";
                this.FullyShippedLabel.IsVisible = DetailsSummaryModel.IsFullyStaged == true;
            }

            /// Set Header Search Bar Properties
            this.DetailsSummaryModel.ShippingTagSearchViewModel.CancelText = "Cancel";
            // Cancel in the header search closes this page as a dialog.
            this.DetailsSummaryModel.ShippingTagSearchViewModel.OnCancelDelegate = () => this.PopDialogAsync();
            var headerSearch = new Common.UI.Controls.HHHeaderSearchBar(this.DetailsSummaryModel.ShippingTagSearchViewModel, true);

            this.searchBar = new StagingAddTagCustomSearch(true, headerSearch, this.DetailsSummaryModel);
            this.actionFocus = () => this.searchBar.Focus();
            this.searchText = this.DetailsSummaryModel.ShippingTagSearchViewModel.SearchText;

            this.action = async () =>
            {
                        this.searchBar.Text = string.Empty;

                        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
                    };
            this.DetailsSummaryModel.ShippingTagSearchViewModel.OnSearchDelegate = this.action;        
        }
        else
        {
            this.DetailsModel = (PickingOrderDetailsViewModel)detailsModel;
            this.OrdNum = DetailsModel.OrdNum;
            this.ShpNum = DetailsModel.ShpNum;
            this.Title = "Order Details";
            if (DetailsModel.OrderDetailsList.Any())
            {
                this.SalesOrderDetailsList.ItemsSource = DetailsModel.OrderDetailsList;
            }

            // Quantities of exactly "0" are blanked so that only the unit columns that apply show
            // a number. A value like "0.0" is not matched and stays visible.
            foreach(var orderitem in DetailsModel.OrderDetailsList)
            {
                if(orderitem.inventdecTxt == "0")
                {
                    orderitem.inventdecTxt = string.Empty;
                }
                if(orderitem.inventintTxt == "0")
                {
                    orderitem.inventintTxt = string.Empty;
                }
            }


            /// Set Header Search Bar Properties
            this.DetailsModel.ShippingTagSearchViewModel.CancelText = "Cancel";
            this.DetailsModel.ShippingTagSearchViewModel.OnCancelDelegate = () => this.PopDialogAsync();
            var headerSearch = new Common.UI.Controls.HHHeaderSearchBar(this.DetailsModel.ShippingTagSearchViewModel, true);

            // The detail path also passes DetailsSummaryModel, which is not assigned on this path.
            this.searchBar = new StagingAddTagCustomSearch(false, headerSearch, this.DetailsSummaryModel);
            this.actionFocus = () => this.searchBar.Focus();
            this.searchText = this.DetailsModel.ShippingTagSearchViewModel.SearchText;

            this.action = async () =>
            {
                        this.searchBar.Text = string.Empty;

                        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
            };
            this.DetailsModel.ShippingTagSearchViewModel.OnSearchDelegate = this.action;
        }

        // Handlers are attached after the mode-specific setup, so a tap or search cannot arrive
        // before the models and the search bar exist.
        this.SalesOrderDetailsList.ItemTapped += this.SalesOrderDetailsList_ItemTapped;
        // Pressing Completed on the scan entry does the same as tapping Search.
        this.entrySearchValue.Entry.Completed += this.Entry_Completed;
        this.searchButton.Clicked += this.SearchButton_Clicked;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the sales order details Modal.
    /// </summary>
    private PickingOrderDetailsViewModel DetailsModel { get; set; }
    private PickingOrderDetailsSummaryViewModel DetailsSummaryModel { get; set; }

    private OrderItem OrderItem { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether success on http request.
    /// </summary>
    public bool SuccessOnHttpRequest { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether has network issues.
    /// </summary>
    public bool HasNetworkIssues { get; set; }
    private OrderTagOption TagOption { get; set; }


    private Double ItemNum { get;set; }
    #endregion

    #region Methods

    /// <summary>
    /// The on appearing.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The count refresh is queued on the UI thread so that labels and ItemsSource are changed
        // from that thread each time the page reappears.
        Device.BeginInvokeOnMainThread(async () =>
        {
            this.IsBusy = true;
            if (this.session.IsPickingSummary.ToUpper() == "YES")
            {
                await this.UpdateLabelsSum();
            }
            else
            {
                await this.UpdateLabels();
            }
            
            this.IsBusy = false;
        });
    }

    /// <summary>
    /// Sends the picked tag for the current OrderItem and refreshes the page from the response. It
    /// needs OrderItem to be set, because the control and orderParam values read its
    /// SalesOrderNumber. For example, order "SO100" and line 2 give the control "Dtl_SO100_2".
    /// </summary>
    async Task TagProcess(string param, double itemNum, string subLoc)
    {
        var app = (App)App.Current;

        var taskParams = new Dictionary<string, string>
            {
                {"screencode", this.session.ActiveApp.AppData.APBASEScreenCode},
                {"componentCode", this.session.ActiveApp.AppData.SOComponentCode},
                {"processid", this.session.ActiveApp.AppData.SalesOrderProceessID},
                {"runprocess", bool.TrueString},
                {"actionid", this.session.ActiveApp.AppData.SalesOrderActionID},
                {"control", $"Dtl_{this.OrderItem.SalesOrderNumber}_{itemNum}"},
                {"orderParam", $"SalesOrderNumber={this.OrderItem.SalesOrderNumber}"},
                {"companyID", this.session.Company},
                {"param", param},
                {ArgumentNames.SessionKey, this.session.AccessToken.SessionId.ToString()},
                {"subloc", subLoc}
            };

        this.IsBusy = true;
        this.TagOption = new OrderTagOption();
        var salesOrderService = ServiceContainer.Resolve<IPickingOrderDetailsService>();
        // The constructor creates the task without starting it, so the request runs only when
        // TagActionsManager runs it.
        Task<LumberTrackResponse<OrderDetailResponse>> salesOrderDetailService = new (() => salesOrderService.RunTask(taskParams));

        // Define the scope of the task being run
        var orderTagOptionManager = new TagActionsManager(salesOrderDetailService, typeof(OrderDetailResponse), this.TagOption);
        // The branch is chosen by the visible SubLocValue entry, not by the subLoc argument. An
        // empty string counts as present here; only null leads to the "Subloc is empty" prompt
        // below.
        if ((this.session.IsPickingSummary.ToUpper() == "NO") && this.SubLocValue.Text != null)
        {
            orderTagOptionManager.ExecuteRequest
            (async (orderDetailResponse) =>
            {
                if (!orderDetailResponse.HasData)
                {
                    // Do not update UI if we do not have data
                    // No qty to indicate the order has been picked.
                }
                else
                {
                    this.DetailsModel = new PickingOrderDetailsViewModel(orderDetailResponse.Data);
                    // The picked line number comes from the first item in the response, so the
                    // response data must contain at least one item.
                    this.ItemNum = orderDetailResponse.Data.Items[0].SalesOrderLine;
                    this.SalesOrderDetailsList.ItemsSource = DetailsModel.OrderDetailsList;
                    await this.UpdateLabels();
                }

                // TagOption is cleared after every response, with or without data, so the next
                // request starts with a new OrderTagOption.
                this.TagOption = null;
            });
        }
        else if (this.session.IsPickingSummary.ToUpper() == "YES")
        {
            orderTagOptionManager.ExecuteRequest
            (async (orderDetailResponse) =>
            {
                if (!orderDetailResponse.HasData)
                {
                    // Do not update UI if we do not have data
                    // No qty to indicate the order has been picked.
                }
                else
                {
                    this.DetailsSummaryModel = new PickingOrderDetailsSummaryViewModel(orderDetailResponse.Data);
                    if (DetailsSummaryModel.ItemsGrouped.Any())
                    {
                        if (!this.SalesOrderDetailsList.IsGroupingEnabled)
                        {
                            this.SalesOrderDetailsList.GroupShortNameBinding = new Binding("Key");
                            this.SalesOrderDetailsList.IsGroupingEnabled = true;
                            this.SalesOrderDetailsList.GroupDisplayBinding = new Binding("Value");

                            this.SalesOrderDetailsList.GroupHeaderTemplate = new DataTemplate(typeof(PickingGroupingTemplate))
                            {
                                Bindings = { { Label.TextProperty, new Binding("Value") } }
                            };
                        }

                        this.SalesOrderDetailsList.ItemsSource = DetailsSummaryModel.ItemsGrouped;
                        this.SummaryLabelValue.Text = DetailsSummaryModel.SummaryLabel;
                        this.ShipLabel.Text = $"Shp#: {DetailsSummaryModel.ShpNum}";
                        this.ShipValue.Text = $"Ord#:{DetailsSummaryModel.OrdNum}";
                        this.FullyShippedLabel.IsVisible = DetailsSummaryModel.IsFullyStaged == true;
                    }
                }
                this.TagOption = null;
            });
        }
        else if(this.session.IsPickingSummary.ToUpper() == "NO" && this.SubLocValue.Text == null)
        {
            // With four arguments DisplayAlert returns true for the accept button, "Enter Sub
            // Location", and false for "Ok".
            var response = await this.DisplayAlert("Alert", "Subloc is empty", "Enter Sub Location", "Ok");
            if (response)
            {
                this.SubLocValue.IsVisible = true;
                this.subLocLab.IsVisible = true;
                // The scanned tag is put back into the search bar so that it can be sent again
                // once a sub-location has been entered.
                this.searchBar.Text = param;
                this.TagOption = null;

                // Focus on the sub-location entry is delayed by 3000 ms after it becomes visible.
                await Task.Delay(3000);
                await this.SubLocValue.Entry.Focus();
            }
            else{
                this.TagOption = null;
            }
        }

        // ExecuteRequest is not awaited, so the busy flag is cleared while the response callback
        // may still be running.
        this.IsBusy = false;
    }

    /// <summary>
    /// Reloads the summary counts for the current order and shipment. The request uses the fixed
    /// action "SummaryCountData" and sends no tag or sub-location.
    /// </summary>
    async Task UpdateLabelsSum()
    {

        var taskParams = new Dictionary<string, string>
                {
                    {"screencode", this.session.ActiveApp.AppData.APBASEScreenCode},
                    {"componentCode", this.session.ActiveApp.AppData.SOComponentCode},
                    {"processid", this.session.ActiveApp.AppData.SalesOrderProceessID},
                    {"runprocess", bool.TrueString},
                    {"actionid", "SummaryCountData"},
                    {"orderParam", $"ordnum={DetailsSummaryModel.OrdNum}&shpnum={DetailsSummaryModel.ShpNum}&method=SummaryItem"},
                    {"companyID", this.session.Company},
                    {"param", ""},
                    {ArgumentNames.SessionKey, this.session.AccessToken.SessionId.ToString()},
                    {"subloc", ""}
                };

        this.IsBusy = true;
        this.TagOption = new OrderTagOption();
        var salesOrderService = ServiceContainer.Resolve<IPickingOrderDetailsService>();
        Task<LumberTrackResponse<OrderDetailSummaryResponse>> salesOrderDetailService = new(() => salesOrderService.RunTask(taskParams));

        // Define the scope of the task being run
        var orderTagOptionManager = new TagActionsManager(salesOrderDetailService, typeof(OrderDetailSummaryResponse), this.TagOption);
        // The caller already checks summary mode; this check repeats it so the grouped rebuild
        // never runs in detail mode.
        if (this.session.IsPickingSummary.ToUpper() == "YES")
        {
            orderTagOptionManager.ExecuteRequest
            (async (orderDetailResponse) =>
            {
                if (!orderDetailResponse.HasData)
                {
                    // Do not update UI if we do not have data
                    // No qty to indicate the order has been picked.
                }
                else
                {
                    // The model is replaced, not updated in place, so the values read below come
                    // from the latest response.
                    this.DetailsSummaryModel = new PickingOrderDetailsSummaryViewModel(orderDetailResponse.Data);
                    if (DetailsSummaryModel.ItemsGrouped.Any())
                    {
                        if (!this.SalesOrderDetailsList.IsGroupingEnabled)
                        {
                            this.SalesOrderDetailsList.GroupShortNameBinding = new Binding("Key");
                            this.SalesOrderDetailsList.IsGroupingEnabled = true;
                            this.SalesOrderDetailsList.GroupDisplayBinding = new Binding("Value");

                            this.SalesOrderDetailsList.GroupHeaderTemplate = new DataTemplate(typeof(PickingGroupingTemplate))
                            {
                                Bindings = { { Label.TextProperty, new Binding("Value") } }
                            };
                        }

                        this.SalesOrderDetailsList.ItemsSource = DetailsSummaryModel.ItemsGrouped;
                        this.SummaryLabelValue.Text = DetailsSummaryModel.SummaryLabel;
                        this.ShipLabel.Text = $"Shp#: {DetailsSummaryModel.ShpNum}";
                        this.ShipValue.Text = $"Ord#:{DetailsSummaryModel.OrdNum}";
                        this.FullyShippedLabel.IsVisible = DetailsSummaryModel.IsFullyStaged == true;
                    }
                }
                this.TagOption = null;
            });
        }

        this.IsBusy = false;
    }

    async void SearchButton_Clicked (object sender, EventArgs e)
    {
        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
    }

    async void Entry_Completed(object sender, EventArgs e)
    {
        this.SearchButton_Clicked(sender, e);
    }
    /// <summary>
    /// In summary mode, nothing is sent until a summary line has been tapped. Otherwise the tag is
    /// sent with OrderItem and ItemNum from the last tap and a null sub-location.
    /// </summary>
    async Task AddTag()
    {
        if(this.session.IsPickingSummary.ToUpper() == "YES" && this.DetailsSummaryModel.OrderItemSummary == null)
        {
            // Do nothing yet
        }
        else
        {
            await this.TagProcess($"SalesOrderNumber={this.OrderItem.SalesOrderNumber}", this.ItemNum, null);
        }

                    
    }

    /// <summary>
    /// The opening command.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The event argument.
    /// </param>
    async void SalesOrderDetailsList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            this.SuccessOnHttpRequest = false;
            this.HasNetworkIssues = false;

            // Only one of these casts succeeds, depending on the item type the list holds in the
            // current mode. The other one is null.
            var item = e.Item as OrderItem;
            var itemSummary = e.Item as OrderItemSummary;
            this.IsBusy = true;


            // When HasSummarySubloc is set, the sub-locations for the part are looked up first.
            // AddTag runs only if that lookup returns data; otherwise the tap has no effect.
            if (this.session.IsPickingSummary.ToUpper() == "YES")
            {
                // The tapped summary line is stored first, because AddTag checks it to decide
                // whether to send anything.
                this.DetailsSummaryModel.OrderItemSummary = itemSummary;
                if (this.session.HasSummarySubloc)
                {
                    this.OrdNum = DetailsSummaryModel.OrdNum;
                    this.ShpNum = DetailsSummaryModel.ShpNum;
                    // online mode
                    var taskParams = new Dictionary<string, string>
                        {
                            {"screencode", this.session.ActiveApp.AppData.APBASEScreenCode},
                            {"componentCode", this.session.ActiveApp.AppData.SOComponentCode},
                            {"processid", this.session.ActiveApp.AppData.SalesOrderProceessID},
                            {"runprocess", bool.TrueString},
                            {"actionid", "SubLoc"},
                            {"orderParam", $"Method=SubLoc&PartNum={itemSummary.PartNum}"},
                            {"companyID", this.session.Company},
                            {"param", $"Method=SubLoc&PartNum={itemSummary.PartNum}"},
                            {ArgumentNames.SessionKey, this.session.AccessToken.SessionId.ToString()},
                            {"subloc", ""}
                        };

                    this.IsBusy = true;

                    var salesOrderService = ServiceContainer.Resolve<IPickingOrderDetailsService>();
                    Task<LumberTrackResponse<SubLocation>> salesOrderDetailService = new (() => salesOrderService.SubLocTask(taskParams));

                    // Define the scope of the task being run
                    var salesOrderCounterTagOptionManager = new TagActionsManager(salesOrderDetailService, typeof(SubLocation), null);

                    salesOrderCounterTagOptionManager.ExecuteRequest
                        (async (subLocResponse) =>
                        {
                            if (!subLocResponse.HasData)
                            {
                                // Do not update UI if we do not have data
                                // No qty to indicate the order has been picked.
                            }
                            else
                            {
                                await this.AddTag();
                            }

                            this.TagOption = null;
                        });
                }
                else
                {
                    await this.AddTag();
                }
            }
            else
            {
                // In detail mode the tapped line and its line number are remembered before any
                // request, because AddTag and TagProcess read them later.
                this.OrderItem = item;
                this.ItemNum = item.SalesOrderLine;
                if (this.session.HasSummarySubloc)
                {
                    var taskParams = new Dictionary<string, string>
                        {
                            {"screencode", this.session.ActiveApp.AppData.APBASEScreenCode},
                            {"componentCode", this.session.ActiveApp.AppData.SOComponentCode},
                            {"processid", this.session.ActiveApp.AppData.SalesOrderProceessID},
                            {"runprocess", bool.TrueString},
                            {"actionid", "SubLoc"},
                            {"orderParam", $"Method=SubLoc&PartNum={item.Product}"},
                            {"companyID", this.session.Company},
                            {"param", $"Method=SubLoc&PartNum={item.Product}"},
                            {ArgumentNames.SessionKey, this.session.AccessToken.SessionId.ToString()},
                            {"subloc", ""}
                        };

                    this.IsBusy = true;

                    var salesOrderService = ServiceContainer.Resolve<IPickingOrderDetailsService>();
                    Task<LumberTrackResponse<SubLocation>> salesOrderDetailService = new (() => salesOrderService.SubLocTask(taskParams));

                    // Define the scope of the task being run
                    var salesOrderCounterTagOptionManager = new TagActionsManager(salesOrderDetailService, typeof(SubLocation), null);

                    salesOrderCounterTagOptionManager.ExecuteRequest
                        (async (subLocResponse) =>
                        {
                            if (!subLocResponse.HasData)
                            {
                                // Do not update UI if we do not have data
                                // No qty to indicate the order has been picked.
                            }
                            else
                            {
                                // OrderItem is set again to the line captured by this callback, so
                                // AddTag uses the tapped line even if OrderItem was replaced
                                // before the lookup finished.
                                this.OrderItem = item;
                                await this.AddTag();
                            }

                            this.TagOption = null;
                        });
                }
                else
                {
                    await this.AddTag();
                }
            }
        }
        catch (Exception exception)
        {
            // Any exception, not only a network failure, ends here and sets HasNetworkIssues. The
            // busy flag is cleared so the page does not stay blocked.
            this.SuccessOnHttpRequest = false;
            this.HasNetworkIssues = true;
            this.IsBusy = false;
        }
    }

    /// <summary>
    /// The show search bar.
    /// </summary>
    private async Task ShowSearchBar()
    {
        if (this.searchText != null)
        {
            this.searchText = string.Empty;
        }

        // Needs DetailsModel, which is only assigned in detail mode.
        var searchbarBox = new Common.UI.Controls.HHHeaderSearchBar(this.DetailsModel.CustomSearchbar, true);

        this.searchBar = new StagingAddTagCustomSearch(false, searchbarBox,DetailsSummaryModel);

        // The search text is read from the page's BindingContext, which must be a
        // PickingOrderDetailsViewModel; a different type makes the cast throw.
        this.searchText = ((PickingOrderDetailsViewModel)this.BindingContext).ShippingTagSearchViewModel.SearchText;
    }
  #endregion
}
