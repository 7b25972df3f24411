/*
 * Shows the picking details of one sales order shipment in one of two modes, chosen by the
 * session's IsPickingSummary flag. Summary mode binds a grouped list with group headers and
 * shipment and order labels. Detail mode binds a flat list after blanking zero quantity texts.
 * Both modes wire a header search bar to the matching view model, and OnAppearing then refreshes
 * labels through the update method for the same mode.
 */
namespace Brironix.LumberTrack.Picking.Views;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Picking.ViewModel;
using static Brironix.LumberTrack.Picking.ViewModel.TagActionTypes;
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

        // ToUpper makes the check case-insensitive, so "yes" or "Yes" selects summary mode and any
        // other value selects detail mode.
        if (this.session.IsPickingSummary.ToUpper() == "YES")
        {
            GridHeader.IsVisible = false;
            GridShpLab.IsVisible = true;
            // In summary mode the constructor argument must be a
            // PickingOrderDetailsSummaryViewModel, or this cast throws InvalidCastException.
            this.DetailsSummaryModel = (PickingOrderDetailsSummaryViewModel)detailsModel;
            this.OrdNum = DetailsSummaryModel.OrdNum;
            this.ShpNum = DetailsSummaryModel.ShpNum;
            this.Title = "Order Details";

            // Grouping, ItemsSource and the header labels are set only when there is at least one
            // group; with none, the list and labels keep their XAML defaults.
            if (DetailsSummaryModel.ItemsGrouped.Any())
            {
                // The guard applies the grouping configuration only if grouping is not already
                // enabled on the list.
                if (!this.SalesOrderDetailsList.IsGroupingEnabled)
                {
                    // Key feeds the short-name index, while Value feeds both the group display
                    // text and the Label text in each header cell.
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
                // The fully shipped label is shown only when IsFullyStaged compares equal to true.
                this.FullyShippedLabel.IsVisible = DetailsSummaryModel.IsFullyStaged == true;
            }

            /// Set Header Search Bar Properties
            this.DetailsSummaryModel.ShippingTagSearchViewModel.CancelText = "Cancel";
            // Tapping Cancel in the header search closes the dialog through PopDialogAsync.
            this.DetailsSummaryModel.ShippingTagSearchViewModel.OnCancelDelegate = () => this.PopDialogAsync();
            var headerSearch = new Common.UI.Controls.HHHeaderSearchBar(this.DetailsSummaryModel.ShippingTagSearchViewModel, true);

            // The first argument is true here and false in detail mode, and each mode passes its
            // own view model.
            this.searchBar = new StagingAddTagCustomSearch(true, headerSearch, this.DetailsSummaryModel);
            this.actionFocus = () => this.searchBar.Focus();
            // This copies the search text as it is now, so later edits to the view model's
            // SearchText do not update this field.
            this.searchText = this.DetailsSummaryModel.ShippingTagSearchViewModel.SearchText;

            this.action = async () =>
            {
                        this.searchBar.Text = string.Empty;

                        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
                    };
            // Searches started from the header bar in summary mode go to SearchSummaryTag.
            this.DetailsSummaryModel.ShippingTagSearchViewModel.OnSearchDelegate = this.SearchSummaryTag;        
        }
        else
        {
            // In detail mode the argument must be a PickingOrderDetailsViewModel, or this cast
            // throws.
            this.DetailsModel = (PickingOrderDetailsViewModel)detailsModel;
            this.OrdNum = DetailsModel.OrdNum;
            this.ShpNum = DetailsModel.ShpNum;
            this.Title = "Order Details";
            if (DetailsModel.OrderDetailsList.Any())
            {
                this.SalesOrderDetailsList.ItemsSource = DetailsModel.OrderDetailsList;
            }

            // Blanks quantity texts that are exactly "0", so those cells show an empty value. Only
            // the exact string matches: "0" becomes empty, but "0.0" or " 0" is left as it is.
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

            this.searchBar = new StagingAddTagCustomSearch(false, headerSearch, this.DetailsModel);
            this.actionFocus = () => this.searchBar.Focus();
            this.searchText = this.DetailsModel.ShippingTagSearchViewModel.SearchText;

            this.action = async () =>
            {
                        this.searchBar.Text = string.Empty;

                        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
            };
            // Searches from the header bar in detail mode go to SearchDetailsTag.
            this.DetailsModel.ShippingTagSearchViewModel.OnSearchDelegate = this.SearchDetailsTag;
        }

        // These handlers are attached once per page instance, after either mode's setup has run.
        this.SalesOrderDetailsList.ItemTapped += this.OnItemTapped;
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
        // The refresh is queued on the main thread so label updates touch UI elements there.
        // IsBusy is set before the await and cleared after it finishes.
        Device.BeginInvokeOnMainThread(async () =>
        {
            this.IsBusy = true;
            // Re-reads the same session flag as the constructor, so the refresh matches the mode
            // the page was built in as long as the flag has not changed.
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

    async void SearchButton_Clicked (object sender, EventArgs e)
    {
        DisplayAlert("NOT YET AVAILABLE", "Not yet supported, coming soon.", "Ok");
    }

    async void Entry_Completed(object sender, EventArgs e)
    {
        // Pressing Enter in the search entry calls the button handler, so the keyboard and the
        // button give the same result.
        this.SearchButton_Clicked(sender, e);
    }
  #endregion
}
