/*
 * Runs a shipment picking screen. It shows the shipment's items as a flat or grouped list and lets
 * the user tap an item to pick, substitute or unpick tags, or to view item notes and tags. Scanned
 * tag numbers are posted through a shared SearchTagForFunctionsViewModel, and shippingPostData
 * carries the shipment, item and skipError for each post. pickingSummary, set only in
 * UpdatePickingItemModel, decides between flat mode (result1) and grouped mode (custResult1). Most
 * handlers first check Wi-Fi through ValidateConnectivity and turn a PickingRemoteException inside
 * an AggregateException into a network alert. When a post's error starts with "QUESTION", the user
 * is asked to confirm, and on yes the same post is repeated with a skipError code cut from that
 * message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using static Brironix.LumberTrack.Picking.ViewModel.PickingMainModulOptions;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingMainModule : HHStatusBarContentPage
    {
        /// <summary>
        /// Guards SearchButton_Clicked against running twice: it is set before the post and cleared
        /// in its finally block, so a second click or Completed event during a search returns at
        /// once.
        /// </summary>
        private bool isScanning;

        /// <summary>
        /// result1 holds the tapped row when pickingSummary is "NO", and custResult1 holds it in
        /// grouped mode. selectedValue is whichever of the two was set last, and the weight and
        /// inspection handlers read its shpNum.
        /// </summary>
        private CustomizedResult1 result1, custResult1, selectedValue;

        /// <summary>
        /// The view model passed to the constructor. It supplies the shipment and order numbers,
        /// the title, the quick-complete settings and the tag search view model. It is not replaced
        /// when the list is refreshed, even though BindingContext is.
        /// </summary>
        private MobilePickingItemsViewModel viewModelSingle { get; set; }

        /// <summary>
        /// Copied into shippingPostData.skipError by PickingSummary. This class assigns it only
        /// here, at its declaration.
        /// </summary>
        private string skipError = "";

        /// <summary>
        /// Payload handed to AddData for each post. Its shpNum, shpItem and skipError are filled
        /// from the selected row first, and NavigateToSelectedFunction replaces the whole instance.
        /// </summary>
        private RootShippingPostData shippingPostData;

        /// <summary>
        /// The function last chosen from the item menu. ExecuteCompleteAction maps it, and any
        /// value other than Picking or Substitution is posted as Unpicking.
        /// </summary>
        private FunctionOptions options;

        /// <summary>
        /// Header search bar bound to ShippingTagSearchViewModel. ShowSearchBar hosts it in a
        /// ShippingSummary dialog, and its Completed event runs SearchBar_Completed.
        /// </summary>
        private HHHeaderSearchBar searchBar;

        /// <summary>
        /// shpItem takes the row's groupNum and itemParam the row's shpItem. The Item Note menu
        /// case passes shpItem, while View Tags passes itemParam.
        /// </summary>
        private int shpItem, itemParam;

        /// <summary>
        /// Copied from session.IsPickingSummary on each list update. "NO" selects the flat Result1
        /// list and result1; any other value, including null, selects the grouped list and
        /// custResult1.
        /// </summary>
        private string pickingSummary;

        /// <summary>
        /// Parsed with int.Parse in several handlers, so a non-numeric value throws FormatException
        /// there. ExecuteCompleteAction and the search delegate use TryParse instead and fall back
        /// to 0.
        /// </summary>
        private string ShipmentNumber { get; set; }

        /// <summary>
        /// OrdNum is a double, so 1234.0 becomes "1234". The value is matched against orderInfo in
        /// PickingSummary and passed to posts and to list refreshes.
        /// </summary>
        private string ordNum;
        /// <summary>
        /// Written back onto every refreshed model in UpdatePickingItemModel, so the order label
        /// survives a reload.
        /// </summary>
        private string ordNumLab;

        /// <summary>
        /// App session, read for the Wi-Fi state and the picking-summary mode.
        /// UpdatePickingItemModel reassigns it on every list update.
        /// </summary>
        private Session session;

        /// <summary>
        /// AutoPicked runs GetShpAutomaticView at construction, and each list update makes the
        /// search grid visible through IsVisibleGridSearch.
        /// </summary>
        private ShpViewOptions shpOption;

        /// <summary>
        /// Platform service, used in OnAppearing to force focus onto the entry.
        /// </summary>
        private IDependencyCodesMasterActions dependencyCodes;

        /// <summary>
        /// One instance is reused for every post made from the entry field or the item dialog.
        /// AddData loads the inputs, IdentifyFunctionality runs them, and Errors, ErrorMessage and
        /// Message then hold the outcome.
        /// </summary>
        private SearchTagForFunctionsViewModel searchForTagsViewModel;
        /// <summary>
        /// Passed to every IdentifyFunctionality call on the shared search view model.
        /// </summary>
        private MobilePickingItemPckViewModel mobilePickingItemPckViewModel;
        private MobilePickingItemPickingViewModel mobilePickingItemPickingViewModel;
        /// <summary>
        /// Start of the constructor chain: rootMobilePickingItem feeds the picking view model,
        /// which feeds mobilePickingItemPckViewModel.
        /// </summary>
        private RootMobilePickingItem rootMobilePickingItem;

        /// <summary>
        /// Raised by PickingProcess after a successful post. The page subscribes to it itself, so
        /// the list reloads.
        /// </summary>
        public event EventHandler PickingProcessStarted;

        /// <summary>
        /// viewModel becomes both viewModelSingle and the first list model. shpOption chooses the
        /// automatic view and the visibility of the search grid.
        /// </summary>
        public PickingMainModule(MobilePickingItemsViewModel viewModel, ShpViewOptions shpOption)
        {
            this.InitializeComponent();

            this.viewModelSingle = viewModel;
            this.shpOption = shpOption;

            // Shipment and order numbers are captured once here. Later refreshes replace
            // BindingContext, but these values stay the same.
            this.ShipmentNumber = this.viewModelSingle.ShipmentNumber;

            this.ordNumLab = this.viewModelSingle.OrderNumLab;

            this.ordNum = this.viewModelSingle.OrdNum.ToString();

            this.EditIcon.Clicked += this.EditIcon_Clicked;
            this.EditShpHdrIcon.Clicked += this.EditShpHdrIcon_Clicked;
            this.notesIcon.Clicked += this.NotesIcon_Clicked;

            this.searchBar = new HHHeaderSearchBar(this.viewModelSingle.ShippingTagSearchViewModel, true);
            this.searchBar.Completed += this.SearchBar_Completed;

            this.PrintIcon.Clicked += this.PrintIcon_Clicked;
            this.ReportIcon.Clicked += this.ReportIcon_Clicked;

            this.ShipInfoList.ItemTapped += this.ShipInfoList_ItemTapped;
            this.EditStatus.Clicked += this.EditStatus_Clicked;
            this.ViewTags.Clicked += this.ViewTags_Clicked;
            this.ScanTag.Clicked += this.ScanTag_Clicked;
            this.completeButton.Clicked += this.OnCompleteButtonClicked;
            // Runs synchronously with the given model, so pickingSummary, session and the list's
            // ItemsSource are set before GetShpAutomaticView below reads pickingSummary.
            this.StartProcess(viewModel);

            this.DialogPopped += this.PickingMainModule_DialogPopped;

            this.inspectionIcon.Clicked += this.InspectionIcon_Clicked;

            this.WeightIcon.Clicked += this.WeightIcon_Clicked;

            // Loads the row fields from selectedValue. This does nothing unless the list update
            // above left a selected item.
            if (this.shpOption == ShpViewOptions.AutoPicked)
            {
                this.GetShpAutomaticView();
            }

            App app = (App)Xamarin.Forms.Application.Current;

            // Assigned again here, although UpdatePickingItemModel has already set it during
            // StartProcess.
            this.session = (Session)app.Session;

            this.searchButton.Clicked += SearchButton_Clicked;
            // Pressing Enter in the entry takes the same path as the search button.
            this.entrySearchValue.Completed += this.SearchButton_Clicked;
            this.entrySearchValue.Entry.Focus();

            // Reloads the list after each successful post from PickingProcess.
            this.PickingProcessStarted += this.OnPickingProcessStarted;

            this.dependencyCodes = DependencyService.Get<IDependencyCodesMasterActions>();

            // Empty payload until a row or a function fills it. The search view models below are
            // created after StartProcess, which does not use them.
            this.shippingPostData = new RootShippingPostData();

            this.searchForTagsViewModel = new SearchTagForFunctionsViewModel();

            this.rootMobilePickingItem = new RootMobilePickingItem();
            // Builds the chain that ends in mobilePickingItemPckViewModel, which every
            // IdentifyFunctionality call receives.
            this.mobilePickingItemPickingViewModel = new MobilePickingItemPickingViewModel(rootMobilePickingItem);
            this.mobilePickingItemPckViewModel = new MobilePickingItemPckViewModel(mobilePickingItemPickingViewModel);
        }

        /// <summary>
        /// Quick complete: shows the processing state, checks Wi-Fi, runs
        /// ExecuteQuickCompleteRoutine and shows the message it returns. A PickingRemoteException
        /// found anywhere in the flattened AggregateException gives a network alert, and any other
        /// exception shows its message.
        /// </summary>
        private async void OnCompleteButtonClicked(object sender, EventArgs e)
        {
            await this.SetProcessingAsync(true);

            try
            {
                if (await this.ValidateConnectivity())
                {
                    // Runs the routine on the thread pool, so its synchronous view model
                    // constructors do not hold the UI thread.
                    string result = await Task.Run(async () => await this.ExecuteQuickCompleteRoutine());

                    // Processing is cleared before the message box so the result shows over a
                    // normal page. The last line of the method clears it again on every path that
                    // ends normally.
                    await this.SetProcessingAsync(false);
                    await MessageBox.Show(result);

                    result = null;
                }
            }
            catch (AggregateException ex) when (ex.Flatten().InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                // Flatten in the filter above finds a PickingRemoteException even inside nested
                // AggregateExceptions.
                await this.SetProcessingAsync(false);
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
            catch (Exception ex)
            {
                await this.SetProcessingAsync(false);
                await MessageBox.Show(ex.Message);
            }

            await this.SetProcessingAsync(false);
        }

        /// <summary>
        /// Reads the shipment's current dates, then changes its status to QuickCompleteToStatus
        /// with those dates kept. Returns the status message, with any BOL print error added after
        /// a line break.
        /// </summary>
        private async Task<string> ExecuteQuickCompleteRoutine()
        {
            // Throws FormatException for a non-numeric ShipmentNumber; the caller shows
            // ex.Message.
            int shipmentNumber = int.Parse(this.ShipmentNumber);

            var statusViewModel = new PickingGetShpStatusViewModel(shipmentNumber);

            // Only the first shipment entry is read. A null shipDate or arrDate becomes today's
            // date at midnight before Convert.ToDateTime runs.
            DateTime shipDate = Convert.ToDateTime(statusViewModel.RootStatus.Shipments.Shipment[0].shipDate ?? (object)DateTime.Today);
            DateTime arrivalDate = Convert.ToDateTime(statusViewModel.RootStatus.Shipments.Shipment[0].arrDate ?? (object)DateTime.Today);

            var changeStatusViewModel = new PickingChangeStatusViewModel(shipmentNumber);

            await changeStatusViewModel.ChangeStatus(shipmentNumber, this.viewModelSingle.QuickCompleteToStatus, null, null, shipDate, arrivalDate, false);

            string message = changeStatusViewModel.ChangeStatusMessage;

            // Marks the model completed only when the status change reported no error. Printing is
            // tried only after that.
            if (!changeStatusViewModel.ChangeStatusError)
            {
                this.viewModelSingle.IsCompleted = true;

                if (this.viewModelSingle.PrintOnQuickComplete)
                {
                    var prtBol = new PrintMobileBOLViewModel(Convert.ToInt32(this.viewModelSingle.ShipmentNumber));

                    // Only the first print error is added. For example, "Status changed" plus a
                    // newline plus that error text.
                    if (prtBol.RootPrintBOl.errors.Count > 0)
                    {
                        message = message + Environment.NewLine + prtBol.RootPrintBOl.errors[0]?.ToString();
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// Half a second after the base OnAppearing, focus is moved to the entry when the search
        /// grid is visible. Weight and inspection are disabled while no list item is selected,
        /// because they read selectedValue.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                await Task.Delay(500);

                // Unfocus, platform SetFocus and then Focus are done in that order to put the
                // cursor into the entry.
                if (this.GridSearch.IsVisible)
                {
                    this.entrySearchValue.Entry.Unfocus();

                    this.dependencyCodes.SetFocus(this.entrySearchValue.Entry);

                    this.entrySearchValue.Entry.Focus();
                }

                if (this.ShipInfoList.SelectedItem == null)
                {
                    this.WeightIcon.IsEnabled = false;
                    this.inspectionIcon.IsEnabled = false;
                }

            }
            catch (Exception generalException)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the shipment header for editing and opens the edit page only when the load left
        /// ErrorMessage empty. Otherwise it reports the shipment number.
        /// </summary>
        private async void EditShpHdrIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await this.ValidateConnectivity())
                {
                    var editShpHdr = new ViewModel.PickingGetShpInfoEditHdrViewModel(int.Parse(this.viewModelSingle.ShipmentNumber));

                    if (string.IsNullOrEmpty(editShpHdr.ErrorMessage))
                    {
                        await this.Navigation.PushAsync(new PickingEditShpHdr(editShpHdr));
                    }
                    else
                    {
                        await MessageBox.Show("An error occurred trying to get shipment # " + this.viewModelSingle.ShipmentNumber + " details.");
                    }
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// async void handler: raising the event returns to PickingProcess at the first await
        /// inside StartProcessAsync.
        /// </summary>
        private async void OnPickingProcessStarted(object sender, EventArgs e)
        {
            await this.StartProcessAsync();
        }

        /// <summary>
        /// Runs on the thread pool and returns session.IsWifiConnected. When that is false, it
        /// shows the network alert itself before returning, so callers only need to skip their
        /// work.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                var flag = false;

                if (this.session.IsWifiConnected)
                {
                    flag = true;
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.");
                }

                return flag;
            });
        }

        /// <summary>
        /// Toggles the search grid. Hiding it also clears the entry, so an old tag number is not
        /// posted when the grid is shown again. The entry gets focus in both cases.
        /// </summary>
        private async void ScanTag_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    if (this.GridSearch.IsVisible)
                    {
                        this.GridSearch.IsVisible = false;

                        this.entrySearchValue.Text = string.Empty;
                    }
                    else
                    {
                        this.GridSearch.IsVisible = true;
                    }

                    this.entrySearchValue.Entry.Focus();
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.", false, false, true);
            }
        }

        /// <summary>
        /// Shared by the search button and the entry's Completed event. The entry is disabled
        /// during the post, and the finally block re-enables it and clears isScanning even when the
        /// post throws.
        /// </summary>
        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            if (this.isScanning)
                return;

            this.isScanning = true;
            this.entrySearchValue.Entry.IsEnabled = false;

            try
            {
                try
                {
                    await this.SetProcessingAsync(true);

                    if (await this.ValidateConnectivity())
                    {
                        // Runs only when Wi-Fi is connected; otherwise ValidateConnectivity has
                        // already shown its alert.
                        await this.PickingProcess();
                    }

                    this.entrySearchValue.Entry.IsEnabled = true;
                    this.entrySearchValue.Entry.Focus();
                }
                catch (AggregateException ex)
                {
                    // Flattens the exception so a PickingRemoteException nested at any depth still
                    // gives the network alert.
                    if (ex.Flatten().InnerExceptions.Where(x => x is PickingRemoteException).Any())
                    {
                        await MessageBox.Alert("Please, verify your Network Connection.", false, false, true);
                    }
                }
                catch (Exception ex)
                {
                    await MessageBox.Show(ex.Message);
                }
            }
            finally
            {
                // Runs on every exit path, including after a shown error, so the page never stays
                // in the processing state.
                await this.SetProcessingAsync(false);

                this.entrySearchValue.Entry.IsEnabled = true;

                this.isScanning = false;
            }
        }

        /// <summary>
        /// Fallback when no row field is set: uses ShipmentNumber and the page's skipError. shpItem
        /// comes from the first CustResult1 entry whose orderInfo equals ordNum; it is 0 when
        /// nothing is selected in the list, and it keeps its old value when no entry matches.
        /// </summary>
        private void PickingSummary()
        {
            this.shippingPostData.shpNum = int.Parse(ShipmentNumber);
            this.shippingPostData.skipError = this.skipError;

            foreach (CustomizedResult1 customizedResult in this.viewModelSingle.CustResult1)
            {
                if (customizedResult.orderInfo == ordNum)
                {
                    this.shippingPostData.shpItem = this.ShipInfoList.SelectedItem == null ? 0 : customizedResult.shpItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Posts the entry's tag as a Picking function. The payload comes from the row for the
        /// current mode, the QUESTION confirmation is handled, and PickingProcessStarted is raised
        /// on success. An empty entry only shows an alert.
        /// </summary>
        public async Task PickingProcess()
        {
            if (!string.IsNullOrEmpty(this.entrySearchValue.Text))
            {
                // The mode chooses which row field feeds the payload. When that field is null,
                // PickingSummary fills the payload from the shipment instead.
                if (this.pickingSummary == "NO")
                {
                    if (this.result1 != null)
                    {
                        this.shippingPostData.shpNum = this.result1.shpNum;
                        // shpItem is 0 whenever the list has no selection, even if result1 still
                        // holds an earlier tap.
                        this.shippingPostData.shpItem = this.ShipInfoList.SelectedItem == null ? 0 : this.result1.shpItem;

                        if (string.IsNullOrEmpty(this.result1.SkipError))
                        {
                            // This normalises the row's own value before it is copied into
                            // shippingPostData.skipError below.
                            this.result1.SkipError = "";
                        }

                        // Overwritten on every call from the row, or from the page field via
                        // PickingSummary. A skipError left by an earlier confirmed QUESTION
                        // therefore never carries over into this post.
                        this.shippingPostData.skipError = this.result1.SkipError;
                    }
                    else
                    {
                        this.PickingSummary();
                    }
                }
                else
                {
                    if (this.custResult1 != null)
                    {
                        this.shippingPostData.shpNum = this.custResult1.shpNum;
                        this.shippingPostData.shpItem = this.ShipInfoList.SelectedItem == null ? 0 : this.custResult1.shpItem;

                        if (string.IsNullOrEmpty(this.custResult1.SkipError))
                        {
                            this.custResult1.SkipError = "";
                        }

                        this.shippingPostData.skipError = this.custResult1.SkipError;
                    }
                    else
                    {
                        this.PickingSummary();
                    }
                }

                // Loads the shipment, the scanned text, the payload, the Picking function and
                // ordNum into the shared search view model, which the next line runs.
                this.searchForTagsViewModel.AddData(int.Parse(this.ShipmentNumber), this.entrySearchValue.Text, this.shippingPostData, FunctionOptions.Picking, this.ordNum);

                await this.searchForTagsViewModel.IdentifyFunctionality(this.mobilePickingItemPckViewModel);

                // Any error resets the title. A QUESTION error asks the user, and any other error
                // is shown while the entry text is kept.
                if (this.searchForTagsViewModel.Errors)
                {
                    this.viewModelSingle.Title = "Shipping";

                    if (this.searchForTagsViewModel.ErrorMessage.StartsWith("QUESTION"))
                    {
                        // Drops the first 14 characters of ErrorMessage. For a 50-character
                        // message the user sees the last 36. ErrorMessage must be at least 14
                        // characters long, or Substring throws.
                        string message = this.searchForTagsViewModel.ErrorMessage.Substring(14, this.searchForTagsViewModel.ErrorMessage.Length - 14);

                        if (await MessageBox.Show(message, "LumberTrack Shipping", MessageBoxButtons.YesNo, this))
                        {
                            // The four characters at indices 9 to 12 of ErrorMessage become
                            // skipError, and the same post is repeated with it.
                            this.shippingPostData.skipError = this.searchForTagsViewModel.ErrorMessage.Substring(9, 4);

                            this.searchForTagsViewModel.AddData(int.Parse(this.ShipmentNumber), this.entrySearchValue.Text, this.shippingPostData, FunctionOptions.Picking, this.ordNum);

                            await this.searchForTagsViewModel.IdentifyFunctionality(this.mobilePickingItemPckViewModel);

                            if (this.searchForTagsViewModel.Errors)
                            {
                                await MessageBox.Show(this.searchForTagsViewModel.ErrorMessage, true, false);

                                this.entrySearchValue.Text = string.Empty;
                            }
                            else
                            {
                                // The list reload starts before the success alert is shown.
                                this.PickingProcessStarted?.Invoke(this, EventArgs.Empty);

                                await MessageBox.Alert(this.searchForTagsViewModel.Message, true, true, true, true);

                                this.entrySearchValue.Entry.Focus();
                                this.entrySearchValue.Text = string.Empty;
                            }
                        }
                        else
                        {
                            // Answering No posts nothing more; the entry is cleared and refocused
                            // for the next scan.
                            this.entrySearchValue.Text = string.Empty;
                            this.entrySearchValue.Entry.Focus();
                        }
                    }
                    else
                    {
                        await MessageBox.Show(this.searchForTagsViewModel.ErrorMessage, true, false);
                    }
                }
                else
                {
                    this.PickingProcessStarted?.Invoke(this, EventArgs.Empty);

                    await MessageBox.Alert(this.searchForTagsViewModel.Message, true, true, true, true);

                    this.entrySearchValue.Entry.Focus();

                    this.entrySearchValue.Text = string.Empty;
                }
            }
            else
            {
                await MessageBox.Alert("Please, enter a valid Tag #.", false, false, false, false);
            }
        }

        /// <summary>
        /// When a dialog is popped with Wi-Fi connected, the title is reset and the list is
        /// reloaded from the current BindingContext.
        /// </summary>
        private async void PickingMainModule_DialogPopped(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    this.viewModelSingle.Title = "Shipping";

                    await this.StartProcessAsync();
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Opens the open tags for the whole shipment and order, without an item. It shows
        /// ResultMessage when the result has errors or no TagHeader.
        /// </summary>
        private async void ViewTags_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    // OrdNum.ToString() for a whole number such as 1234.0 gives "1234", which
                    // int.Parse accepts.
                    var tags = new GetTagsOpenViewModel(int.Parse(this.viewModelSingle.ShipmentNumber), int.Parse(this.viewModelSingle.OrdNum.ToString()));

                    if (tags.RootTags.errors.Count > 0 || tags.RootTags.Tags.TagHeader == null)
                    {
                        await MessageBox.Show(tags.ResultMessage);
                    }
                    else
                    {
                        await this.Navigation.PushAsync(new PickingTagsPage(tags));
                    }
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// The change-status page receives viewModelSingle, so a status changed there is set on the
        /// same model this page reads.
        /// </summary>
        private async void EditStatus_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var viewModel = new PickingChangeStatusViewModel(int.Parse(this.viewModelSingle.ShipmentNumber));

                    await this.Navigation.PushAsync(new PickingChangeStatusPage(this.viewModelSingle));
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Needs a tapped row: shpNum comes from selectedValue, and the icon is enabled only once
        /// ItemTapped sets it.
        /// </summary>
        private async void WeightIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var shpNum = this.selectedValue.shpNum;
                    var viewModel = new ShipmentWeightViewModel(shpNum.ToString());

                    await this.Navigation.PushAsync(new PickingShipmentWeight(shpNum.ToString()));
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Opens the inspection form for the selected row's shipment and the page's order, both
        /// passed as strings.
        /// </summary>
        private async void InspectionIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var shpNum = this.selectedValue.shpNum;
                    double ordNum = this.viewModelSingle.OrdNum;

                    var viewModel = new PickingTruckInspectionViewModel(shpNum.ToString(), ordNum.ToString());

                    await this.Navigation.PushAsync(new PickingInspectionForm(shpNum.ToString(), ordNum.ToString()));
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Opens the order header notes for editing. HasNotes is true only when Notes and Note are
        /// both present and Note has entries, because a null on either side makes the lifted
        /// comparison false.
        /// </summary>
        private async void NotesIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var headerNotesViewModel = new GetOrderHeaderNotesViewModel(Convert.ToInt32(this.viewModelSingle.OrdNum));

                    if (headerNotesViewModel.RootHeaderNotes.Notes?.Note?.Count > 0)
                    {
                        headerNotesViewModel.HasNotes = true;
                    }
                    else
                    {
                        headerNotesViewModel.HasNotes = false;
                    }

                    // A header-notes error shows ErrorMessage. Otherwise item notes are loaded and
                    // the editor opens in OrderHeader mode.
                    if (headerNotesViewModel.RootHeaderNotes.errors.Count > 0)
                    {
                        await MessageBox.Show(headerNotesViewModel.ErrorMessage);
                    }
                    else
                    {
                        var itesNotesViewModel = new GetOrderItemsNotesViewModel(Convert.ToInt32(this.viewModelSingle.OrdNum), 1);

                        await this.Navigation.PushAsync(new EditNote(headerNotesViewModel, EditNoteType.OrderHeader, itesNotesViewModel));
                    }
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Copies selectedValue into the row field for the current mode and sets shpItem and
        /// itemParam from it. Nothing changes when selectedValue is null.
        /// </summary>
        public void GetShpAutomaticView()
        {
            if (selectedValue != null)
            {
                if (this.pickingSummary == "NO")
                {
                    result1 = selectedValue;
                    this.shpItem = result1.groupNum;
                    this.itemParam = result1.shpItem;
                }
                else
                {
                    custResult1 = selectedValue;
                    this.shpItem = custResult1.groupNum;
                    this.itemParam = custResult1.shpItem;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Same bookkeeping as a tap, but read from the list's SelectedItem. It needs a
        /// CustomizedResult1 selection, because a null item fails at groupNum.
        /// </summary>
        private void LoadObjects()
        {
            if (this.pickingSummary == "NO")
            {
                this.result1 = (CustomizedResult1)this.ShipInfoList.SelectedItem;
                this.shpItem = this.result1.groupNum;
                this.itemParam = this.result1.shpItem;
                this.selectedValue = this.result1;
            }
            else
            {
                this.custResult1 = (CustomizedResult1)this.ShipInfoList.SelectedItem;
                this.shpItem = this.custResult1.groupNum;
                this.itemParam = this.custResult1.shpItem;
                this.selectedValue = this.custResult1;
            }
        }

        /// <summary>
        /// Records the tapped row for the current mode, enables weight and inspection, then offers
        /// a menu of five processes and runs the one chosen.
        /// </summary>
        private async void ShipInfoList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    await Task.Delay(5);

                    if (this.pickingSummary == "NO")
                    {
                        this.result1 = (CustomizedResult1)e.Item;
                        this.shpItem = this.result1.groupNum;
                        this.itemParam = this.result1.shpItem;
                        this.selectedValue = this.result1;
                    }
                    else
                    {
                        this.custResult1 = (CustomizedResult1)e.Item;
                        this.shpItem = this.custResult1.groupNum;
                        this.itemParam = this.custResult1.shpItem;
                        this.selectedValue = this.custResult1;
                    }

                    // Weight and inspection read selectedValue, so they are enabled once it is set.
                    this.WeightIcon.IsEnabled = true;
                    this.inspectionIcon.IsEnabled = true;

                    // These labels must match the case strings below. Any returned value that
                    // matches no case falls through the switch and does nothing.
                    string[] info = { "Picking", "Substitution", "Unpicking", "Item Note", "View Tags" };

                    string option = await MessageBox.Show(this, "Please select a process:", true, true, info);

                    switch (option)
                    {
                        case "Picking":
                            try
                            {
                                if (this.session.IsWifiConnected)
                                {
                                    // Kept for ExecuteCompleteAction. The delegate is not run
                                    // here: the search dialog invokes it when a tag is submitted,
                                    // and only then does it set the title and give the function.
                                    this.options = FunctionOptions.Picking;

                                    await this.NavigateToSelectedFunction(() =>
                                    {
                                        this.viewModelSingle.Title = "Picking Tag Number";

                                        return FunctionOptions.Picking;
                                    });
                                }
                                else
                                {
                                    await MessageBox.Alert("Please, verify your Network Connection.");
                                }
                            }
                            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                await MessageBox.Alert("Please, verify your Network Connection.");
                            }
                            break;

                        case "Substitution":
                            try
                            {
                                if (this.session.IsWifiConnected)
                                {
                                    this.options = FunctionOptions.Substitution;

                                    await this.NavigateToSelectedFunction(() =>
                                    {
                                        this.viewModelSingle.Title = "Substituting Tag Number";

                                        return FunctionOptions.Substitution;
                                    });
                                }
                                else
                                {
                                    await MessageBox.Alert("Please, verify your Network Connection.");
                                }
                            }
                            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                await MessageBox.Alert("Please, verify your Network Connection.");
                            }
                            break;

                        case "Unpicking":
                            try
                            {
                                if (this.session.IsWifiConnected)
                                {
                                    this.options = FunctionOptions.Unpicking;

                                    await this.NavigateToSelectedFunction(() =>
                                    {
                                        this.viewModelSingle.Title = "Unpicking Tag Number";

                                        return FunctionOptions.Unpicking;
                                    });
                                }
                                else
                                {
                                    await MessageBox.Alert("Please, verify your Network Connection.");
                                }
                            }
                            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                await MessageBox.Alert("Please, verify your Network Connection.");
                            }
                            break;

                        // Item notes use shpItem, which holds the row's groupNum. When
                        // RootItemNotes is null the error check is false, so the editor still
                        // opens.
                        case "Item Note":
                            try
                            {
                                var headerNotesViewModel = new GetOrderHeaderNotesViewModel(Convert.ToInt32(this.viewModelSingle.OrdNum));
                                var itemNotesViewModel = new GetOrderItemsNotesViewModel(Convert.ToInt32(this.viewModelSingle.OrdNum), this.shpItem);

                                if (itemNotesViewModel.RootItemNotes?.Notes?.Note?.Count > 0)
                                {
                                    itemNotesViewModel.HasNotes = true;
                                }

                                if (itemNotesViewModel.RootItemNotes?.errors.Count > 0)
                                {
                                    await MessageBox.Show(itemNotesViewModel.ErrorMessage);
                                }
                                else
                                {
                                    await this.Navigation.PushAsync(new EditNote(headerNotesViewModel, EditNoteType.OrderItem, itemNotesViewModel));
                                }
                            }
                            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                await MessageBox.Alert("Please, verify your Network Connection.");
                            }
                            break;

                        case "View Tags":
                            try
                            {
                                // Tags for the tapped item use itemParam, which holds the row's
                                // shpItem, together with the shipment and the order.
                                var tags = new GetTagsViewModel(int.Parse(this.viewModelSingle.ShipmentNumber), this.itemParam, int.Parse(this.viewModelSingle.OrdNum.ToString()));

                                if (tags.RootTags.errors.Count > 0 || tags.RootTags.Tags.TagHeader == null)
                                {
                                    await MessageBox.Show(tags.ResultMessage);
                                }
                                else
                                {
                                    await this.Navigation.PushAsync(new PickingTagsPage(tags));
                                }
                            }
                            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                await MessageBox.Alert("Please, verify your Network Connection.");
                            }
                            break;
                    }
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Sends the BOL print for the shipment. Only the result's errors are reported, and any
        /// exception is shown as an alert.
        /// </summary>
        private async void PrintIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var prtBol = new PrintMobileBOLViewModel(Convert.ToInt32(this.viewModelSingle.ShipmentNumber));

                    if (prtBol.RootPrintBOl.errors.Count > 0)
                    {
                        await MessageBox.Show(prtBol.ErrorMessage);
                    }
                }
            }
            catch (Exception generalException)
            {
                await MessageBox.Alert(generalException.Message, true, false, true, false);
            }
        }

        /// <summary>
        /// Gets the picking-list report, writes its image through IDependencyExportFile as
        /// ShipmentPickingListReport.pdf and opens the document page. A missing image or an empty
        /// file path shows "The file is not available.", and errors show ResultMessage.
        /// </summary>
        private async void ReportIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var shipNum = this.viewModelSingle.ShipmentNumber;
                    double ordNum = this.viewModelSingle.OrdNum;

                    var viewModel = new PickingReportingViewModel(shipNum, ordNum.ToString());

                    if (viewModel.RootDocument.errors.Count == 0)
                    {
                        await Task.Delay(100);

                        if (!string.IsNullOrEmpty(viewModel.RootDocument.image))
                        {
                            var filePath = await DependencyService.Get<IDependencyExportFile>().CreatePDFile("ShipmentPickingListReport.pdf", viewModel.RootDocument.image);

                            if (!string.IsNullOrEmpty(filePath))
                            {
                                await this.Navigation.PushAsync(new PickingReportingDocument());
                            }
                            else
                            {
                                await MessageBox.Show("The file is not available.");
                            }
                        }
                        else
                        {
                            await MessageBox.Show("The file is not available.");
                        }
                    }
                    else
                    {
                        await MessageBox.Show(viewModel.ResultMessage);
                    }

                    viewModel = null;
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Submitting the header search bar runs ExecuteCompleteAction, but only when Wi-Fi is
        /// connected.
        /// </summary>
        private async void SearchBar_Completed(object sender, bool e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    await ExecuteCompleteAction();
                }
            }
            catch (Exception generalException)
            {
                throw;
            }
        }

        /// <summary>
        /// Posts the header search text with a new SearchTagForFunctionsViewModel, not the shared
        /// one, on the thread pool. It then shows the outcome, clears the search text, reloads the
        /// list and reopens the search dialog.
        /// </summary>
        private async Task ExecuteCompleteAction()
        {
            int shipNumber = 0;

            // A non-numeric shipment number such as "abc" gives 0 instead of throwing.
            shipNumber = int.TryParse(this.viewModelSingle.ShipmentNumber, out shipNumber) ? shipNumber : 0;

            this.IsProcessing = true;

            FunctionOptions option;

            if (this.options == FunctionOptions.Picking)
            {
                option = FunctionOptions.Picking;
            }
            else if (this.options == FunctionOptions.Substitution)
            {
                option = FunctionOptions.Substitution;
            }
            else
            {
                option = FunctionOptions.Unpicking;
            }

            try
            {
                var searchResult = await Task.Run(async () =>
                {
                    var searchViewModel = new SearchTagForFunctionsViewModel(shipNumber, this.viewModelSingle.ShippingTagSearchViewModel.SearchText, this.shippingPostData, option, this.viewModelSingle.Order);

                    await searchViewModel.IdentifyFunctionality();

                    return searchViewModel;
                });

                if (searchResult.Errors)
                {
                    this.viewModelSingle.Title = "Shipping";

                    await MessageBox.Show(searchResult.ErrorMessage, true, true);
                }
                else
                {
                    await MessageBox.Alert(searchResult.Message, true, true, true, true);
                }

                this.IsProcessing = false;

                this.viewModelSingle.ShippingTagSearchViewModel.SearchText = string.Empty;

                // Reloads synchronously: a new model is built from ShipmentNumber and ordNum, and
                // the UI thread waits for it.
                this.StartProcess();

                // Reopens the dialog, so the user can scan the next tag.
                await this.ShowSearchBar();
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                this.IsProcessing = false;

                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Wraps the shared search bar in a ShippingSummary and binds it to the page's current
        /// BindingContext. That context changes on each refresh, so each call uses the latest one.
        /// </summary>
        private async Task ShowSearchBar()
        {
            var shipInfo = new ShippingSummary(this.searchBar);
            shipInfo.BindingContext = this.BindingContext;

            await this.PushDialogAsync(shipInfo, null, DialogMode.Alert);
        }

        /// <summary>
        /// Opens signature capture for the driver on the current shipment.
        /// </summary>
        private async void EditIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await this.ValidateConnectivity())
                {
                    var viewModel = new SignatureCaptureViewModel();
                    viewModel.ShipmentNumber = this.viewModelSingle.ShipmentNumber;
                    viewModel.IsDriver = true;

                    await this.Navigation.PushAsync(new SignatureCapturePage(viewModel));
                }
            }
            catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Rebuilds the list model from the current BindingContext on the thread pool and then
        /// applies it. Nothing happens when BindingContext is not a MobilePickingItemsViewModel.
        /// </summary>
        private async Task StartProcessAsync()
        {
            var currentModel = this.BindingContext as MobilePickingItemsViewModel;

            if (currentModel != null)
            {
                var refreshingModel = this.RefreshPickingItems(currentModel);

                var newModel = await refreshingModel;

                this.BindingContext = newModel;

                this.UpdatePickingItemModel(this.BindingContext as MobilePickingItemsViewModel);
            }
        }

        /// <summary>
        /// Runs on the thread pool. With no model it builds a new one from ShipmentNumber and
        /// ordNum; otherwise it uses the copy constructor on the given model.
        /// </summary>
        private Task<MobilePickingItemsViewModel> RefreshPickingItems(MobilePickingItemsViewModel model = null)
        {
            return Task.Run(() =>
            {
                if (model == null)
                {
                    return new MobilePickingItemsViewModel(this.ShipmentNumber, this.ordNum);
                }
                else
                {
                    return new MobilePickingItemsViewModel(model);
                }
            });
        }

        /// <summary>
        /// Applies a model to the page: it reads the mode from the session, feeds the list, copies
        /// new quantities into rows already shown, and rebinds the page.
        /// </summary>
        private void UpdatePickingItemModel(MobilePickingItemsViewModel model)
        {
            model.OrderNumLab = this.ordNumLab;

            App app = (App)Xamarin.Forms.Application.Current;

            this.session = (Session)app.Session;

            this.pickingSummary = session.IsPickingSummary;

            // Grouping is turned on only once. Later updates find IsGroupingEnabled set and keep
            // the template.
            if (this.pickingSummary != "NO")
            {
                if (!this.ShipInfoList.IsGroupingEnabled)
                {
                    this.ShipInfoList.GroupShortNameBinding = new Binding("Key");
                    this.ShipInfoList.IsGroupingEnabled = true;
                    this.ShipInfoList.GroupDisplayBinding = new Binding("Key");
                    this.ShipInfoList.GroupHeaderTemplate = new DataTemplate(typeof(PickingGroupingTemplate))
                    {
                        Bindings = { { Label.TextProperty, new Binding("Value") } }
                    };
                }

                // The first load assigns the groups directly. Later loads first update the
                // quantity of the existing row objects, so rows still held in result1, custResult1
                // or selectedValue show current quantities.
                if (this.ShipInfoList.ItemsSource == null)
                {
                    this.ShipInfoList.ItemsSource = model.ItemsGrouped;
                }
                else
                {
                    // Expects ItemsSource to still hold the grouped collection. A mode change
                    // between loads would make this cast throw InvalidCastException.
                    foreach (var current in (ObservableCollection<Grouping<string, CustomizedResult1>>)this.ShipInfoList.ItemsSource)
                    {
                        foreach (var element in current)
                        {
                            // Matches each displayed row to the refreshed model by group Key, then
                            // by itemDesc. A row whose group or itemDesc is missing from the new
                            // data is skipped. Duplicate itemDesc values in a group all take the
                            // quantity of the first match.
                            var matched = model.ItemsGrouped.Where((Grouping<string, CustomizedResult1> g) => g.Key.Equals(current.Key)).FirstOrDefault()?.Where((CustomizedResult1 w) => w.itemDesc.Equals(element.itemDesc)).FirstOrDefault();

                            if (matched != null)
                            {
                                element.quantity = matched.quantity;
                            }
                        }
                    }
                }

                // The list then shows the new groups, replacing the rows updated above.
                this.ShipInfoList.ItemsSource = model.ItemsGrouped;
            }
            else
            {
                if (this.ShipInfoList.ItemsSource == null)
                {
                    this.ShipInfoList.ItemsSource = model.Result1;
                }
                else
                {
                    // Expects ItemsSource to be the flat collection from an earlier flat-mode
                    // load.
                    foreach (var element in (ObservableCollection<CustomizedResult1>)this.ShipInfoList.ItemsSource)
                    {
                        // Rows are matched by itemDesc alone. A displayed row missing from the
                        // refreshed Result1 is skipped. With duplicates, the first match wins.
                        var matched = model.Result1.Where(r => r.itemDesc.Equals(element.itemDesc)).FirstOrDefault();

                        if (matched != null)
                        {
                            element.quantity = matched.quantity;
                        }
                    }
                }

                this.ShipInfoList.ItemsSource = model.Result1;
            }

            // Clearing BindingContext first makes the bindings read the model again, even when the
            // same instance is set, as at construction. IsVisibleGridSearch is set in between.
            this.BindingContext = null;
            model.IsVisibleGridSearch = this.shpOption == ShpViewOptions.AutoPicked;
            this.BindingContext = model;
            // Reset from the list's selection, so it is null when nothing is selected.
            this.selectedValue = (CustomizedResult1)this.ShipInfoList.SelectedItem;
        }

        /// <summary>
        /// Synchronous refresh. Without a model, the caller waits on RefreshPickingItems through
        /// .Result before the list is updated.
        /// </summary>
        private void StartProcess(MobilePickingItemsViewModel model = null)
        {
            if (model == null)
            {
                model = this.RefreshPickingItems().Result;
            }

            this.UpdatePickingItemModel(model);
        }

        /// <summary>
        /// Opens the search dialog for the chosen function. It builds fresh post data from the row
        /// for the current mode and installs the cancel and search delegates on the tag search view
        /// model. The row field must be set, which ItemTapped does first.
        /// </summary>
        public async Task NavigateToSelectedFunction(Func<FunctionOptions> del)
        {
            this.shippingPostData = new RootShippingPostData();

            if (this.pickingSummary == "NO")
            {
                this.shippingPostData.shpNum = this.result1.shpNum;
                // shpItem is 0 when the list shows no selection.
                this.shippingPostData.shpItem = this.ShipInfoList.SelectedItem == null ? 0 : this.result1.shpItem;
            }
            else
            {
                this.shippingPostData.shpNum = this.custResult1.shpNum;
                this.shippingPostData.shpItem = this.ShipInfoList.SelectedItem == null ? 0 : this.custResult1.shpItem;
            }

            this.viewModelSingle.Title = "Shipping " + this.viewModelSingle.ShipmentNumber;

            // Cancel closes the dialog without posting.
            this.viewModelSingle.ShippingTagSearchViewModel.OnCancelDelegate = () =>
            {
                PopDialogAsync();
            };

            // Runs for each tag submitted in the dialog. Each function chosen from the menu
            // replaces this delegate.
            this.viewModelSingle.ShippingTagSearchViewModel.OnSearchDelegate = async () =>
            {
                int shipNumber = 0;

                int.TryParse(this.viewModelSingle.ShipmentNumber, out shipNumber);

                // Leaves shipNumber unchanged; an unparsed shipment number stays 0.
                shipNumber = shipNumber == 0 ? 0 : shipNumber;

                string searchKey = this.viewModelSingle.ShippingTagSearchViewModel.SearchText;

                if (this.session.IsWifiConnected)
                {
                    try
                    {
                        // This is where the menu's delegate sets the title and gives the function.
                        // A null delegate gives the enum's default value.
                        FunctionOptions option = del?.Invoke() ?? default(FunctionOptions);

                        // The dialog is closed before processing starts and is reopened at the
                        // end, on success, on a shown error and after a network failure.
                        await PopDialogAsync();
                        await SetProcessingAsync(true);

                        // A null skipError is stored as an empty string before the post.
                        if (string.IsNullOrEmpty(this.shippingPostData.skipError))
                        {
                            this.shippingPostData.skipError = "";
                        }

                        this.searchForTagsViewModel.AddData(shipNumber, searchKey, this.shippingPostData, option, this.viewModelSingle.Order);

                        await this.searchForTagsViewModel.IdentifyFunctionality(mobilePickingItemPckViewModel);

                        if (this.searchForTagsViewModel.Errors)
                        {
                            this.viewModelSingle.Title = "Shipping";

                            string message = string.Empty;

                            // Same QUESTION handling as PickingProcess: the text after index 14 is
                            // asked as a question, and on yes the four characters at indices 9 to
                            // 12 are posted as skipError.
                            if (this.searchForTagsViewModel.ErrorMessage.StartsWith("QUESTION"))
                            {
                                message = this.searchForTagsViewModel.ErrorMessage.Substring(14, this.searchForTagsViewModel.ErrorMessage.Length - 14);

                                if (await MessageBox.Show(message, "LumberTrack Shipping", MessageBoxButtons.YesNo, this))
                                {
                                    this.shippingPostData.skipError = this.searchForTagsViewModel.ErrorMessage.Substring(9, 4);

                                    this.searchForTagsViewModel.AddData(shipNumber, searchKey, this.shippingPostData, option, this.viewModelSingle.Order);

                                    await this.searchForTagsViewModel.IdentifyFunctionality(mobilePickingItemPckViewModel);

                                    // Cleared right after the confirmed retry, so the next tag
                                    // scanned in this dialog posts without it.
                                    this.shippingPostData.skipError = "";

                                    if (this.searchForTagsViewModel.Errors)
                                    {
                                        this.viewModelSingle.Title = "Shipping";

                                        await MessageBox.Show(this.searchForTagsViewModel.ErrorMessage, true, true);
                                    }
                                    else
                                    {
                                        // After a confirmed retry succeeds, the list reloads
                                        // before the success alert. On a plain success, further
                                        // down, the alert comes first.
                                        await StartProcessAsync();

                                        await MessageBox.Alert(this.searchForTagsViewModel.Message, true, true, true, true);
                                    }
                                }
                            }
                            else
                            {
                                // A non-question error is shown as is, with no retry.
                                await MessageBox.Show(this.searchForTagsViewModel.ErrorMessage, true, true);
                            }
                        }
                        else
                        {
                            await MessageBox.Alert(this.searchForTagsViewModel.Message, true, true, true, true);

                            await StartProcessAsync();
                        }

                        // Clears processing and reopens the dialog for the next tag. Scanning goes
                        // on until the user cancels.
                        await this.SetProcessingAsync(false);

                        await this.ShowSearchBar();
                    }
                    catch (Exception ex) when (ex is PickingRemoteException || ex is AggregateException ae && ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        // The awaited post rethrows a remote failure unwrapped, not as an
                        // AggregateException.
                        await MessageBox.Alert("Please, verify your Network Connection.");

                        // Cleared on failure too, so a retry code does not carry into the next
                        // post.
                        this.shippingPostData.skipError = "";

                        await this.SetProcessingAsync(false);

                        await this.ShowSearchBar();
                    }
                }
                else
                {
                    // Without Wi-Fi the dialog just closes; this branch posts nothing and shows no
                    // alert.
                    await this.PopDialogAsync();
                }
            };

            // Opens the dialog once the delegates are installed. A submit in it then runs the
            // search delegate above.
            await this.ShowSearchBar();
        }
    }
}
