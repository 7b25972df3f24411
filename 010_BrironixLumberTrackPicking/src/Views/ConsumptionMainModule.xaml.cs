/*
 * Runs a screen for creating or editing a work order header. It fills pickers and per-field
 * defaults from a codes-master service, then binds a view model that every handler reads back
 * through the shared model and OrderInfo fields. The constructor fills the pickers and sets the
 * date pickers, loads defaults with GetDefaults, and only then calls StartProcess, which applies
 * defaults to new orders and rebinds the page. A search dialog passes the typed number to one
 * shared action, which either loads an existing order or starts a new one, again through
 * StartProcess. Save copies the form into the first order header and hands the list to a save view
 * model. Tags and Complete navigate onward once a nonzero work order number exists, and every
 * event handler first checks Wi-Fi through ValidateConnectivity.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Action = System.Action;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class ConsumptionMainModule : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
    {
        /// <summary>
        /// Order headers of the current view model. Save writes the form into element 0 and passes
        /// the whole list on, so this field is replaced whenever model changes.
        /// </summary>
        List<OrderHeader> OrderInfo;
        /// <summary>
        /// The view model currently bound to the page. StartProcess and the search error path keep
        /// it equal to BindingContext, so handlers read the same object the bindings show.
        /// </summary>
        ConsumptionMainModuleViewModule model;
        HHHeaderSearchBar searchBar;
        /// <summary>
        /// One delegate serves as both the search and the cancel callback of the search dialog. It
        /// also runs when the search bar reports completion.
        /// </summary>
        private Action action;
        private Action actionFocus;
        /// <summary>
        /// Taken from the running App in the constructor; ValidateConnectivity reads its Wi-Fi
        /// flag.
        /// </summary>
        private Session session;
        /// <summary>
        /// When true, StartProcess overwrites fields with the configured defaults; when false, the
        /// loaded order's values are kept.
        /// </summary>
        private bool isNewWorkOrd;

        //Defaults
        public string WorkOrderDef { get; set; }
        public string WorkOrderHide { get; set; }

        /// <summary>
        /// Each Def/Hide pair from here down is filled by GetDefaults from one code. Def is the
        /// value prefilled on a new order, and a Hide value of "YES" in any letter case hides that
        /// field.
        /// </summary>
        public string ProdDateDef { get; set; }
        public string ProdDateHide { get; set; }

        public string LocationDef { get; set; }
        public string LocationHide { get; set; }

        public string OrdNumDef { get; set; }
        public string OrdNumHide { get; set; }

        public string RefNumDef { get; set; }
        public string RefNumHide { get; set; }

        public string ClientDef { get; set; }
        public string ClientHide { get; set; }

        public string ReqDateDef { get; set; }
        public string ReqDateHide { get; set; }

        public string RemanDef { get; set; }
        public string RemanHide { get; set; }

        public string MachineCenterDef { get; set; }
        public string MachineCenterHide { get; set; }

        public string ShiftDef { get; set; }
        public string ShiftHide { get; set; }

        public string RunNumDef { get; set; }
        public string RunNumHide { get; set; }

        public string StatusDef { get; set; }
        public string StatusHide { get; set; }

        private string defaultStatus = "Select a Status";

        /// <summary>
        /// Builds the page from a view model that may already carry a work order; a WOnum of zero
        /// marks it as new. The codes-master lookups are read through .Result, so the constructor
        /// waits for each one in turn.
        /// </summary>
        public ConsumptionMainModule(ConsumptionMainModuleViewModule ConsModule)
        {      
            InitializeComponent();
            // This flag is set here and updated by later searches. A work order loaded through the
            // search bar is treated as existing, and a new order started there is treated as new.
            if (ConsModule.WOnum == 0)
            {
                isNewWorkOrd = true;
            }
            else
            {
                isNewWorkOrd = false;
            }

            var app = (App)Application.Current;
            session = (Session)app.Session;

            // All fields start visible, and StartProcess may then hide some of them for a new
            // order according to the Hide settings.
            ConsModule.ProdDateVisible = true;
            ConsModule.LocationVisible = true;
            ConsModule.OrdNumVisible = true;
            ConsModule.RefNumVisible = true;
            ConsModule.ClientVisible = true;
            ConsModule.ReqDateVisible = true;
            ConsModule.RemanVisible = true;
            ConsModule.MachCenterVisible = true;
            ConsModule.ShiftVisible = true;
            ConsModule.RunNumVisible = true;

            // The location and machine center pickers get only the looked-up values, so they have
            // no blank choice. Client, vendor and shift below get a leading empty entry first.
            ObservableCollection<string> locations = DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence("LOC").Result;
            if (locations.Count > 0)
            {
                foreach (var item in locations)
                {
                    cboLoc.Items.Add(item);
                }
                if (!String.IsNullOrEmpty(ConsModule.Loc))
                {
                    // IndexOf returns -1 when the stored value is not in the list, which leaves
                    // the picker with no selection.
                    cboLoc.SelectedIndex = cboLoc.Items.IndexOf(ConsModule.Loc);
                }
            }

            ObservableCollection<string> customers = DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence("RWOCUST").Result;
            // The empty first entry lets the user clear the client. Its index 0 still counts as a
            // selection when Save copies the pickers back.
            cboClient.Items.Add(string.Empty);
            if (customers.Count > 0)
            {
                foreach (var item in customers)
                {
                    cboClient.Items.Add(item);
                }
                if (!String.IsNullOrEmpty(ConsModule.Client))
                {
                    cboClient.SelectedIndex = cboClient.Items.IndexOf(ConsModule.Client);
                }
            }

            ObservableCollection<string> vendors = DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence("RWOVEND").Result;
            cboVendor.Items.Add(string.Empty);
            if (vendors.Count > 0)
            {
                foreach (var item in vendors)
                {
                    cboVendor.Items.Add(item);
                }
                if (!String.IsNullOrEmpty(ConsModule.Reman))
                {
                    cboVendor.SelectedIndex = cboVendor.Items.IndexOf(ConsModule.Reman);
                }
            }

            ObservableCollection<string> shifts = DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence("SHIFT").Result;
            cboShift.Items.Add(string.Empty);
            if (shifts.Count > 0)
            {
                foreach (var item in shifts)
                {
                    cboShift.Items.Add(item);
                }
                if (!String.IsNullOrEmpty(ConsModule.Shift))
                {
                    cboShift.SelectedIndex = cboShift.Items.IndexOf(ConsModule.Shift);
                }
            }

            ObservableCollection<string> machineCenters = DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence("MACHINECENTR").Result;
            if (machineCenters.Count > 0)
            {
                foreach (var item in machineCenters)
                {
                    cboMachCentr.Items.Add(item);
                }
                if (!String.IsNullOrEmpty(ConsModule.MachinCenter))
                {
                    cboMachCentr.SelectedIndex = cboMachCentr.Items.IndexOf(ConsModule.MachinCenter);
                }
            }

            // A missing or unparseable production date falls back to today; text such as "abc"
            // fails TryParse and shows today's date.
            if (!String.IsNullOrEmpty(ConsModule.ProdDate))
            {
                DateTime prodDateTmp;
                bool isDateProdCorrect = DateTime.TryParse(ConsModule.ProdDate, out prodDateTmp);
                if (isDateProdCorrect)
                {
                    prodDate.Date = prodDateTmp;
                }
                else
                {
                    prodDate.Date = DateTime.Today;
                }
            }
            else if (String.IsNullOrEmpty(ConsModule.ProdDate))
            {
                prodDate.Date = DateTime.Today;
            }

            // Req is tested through its text form, and parsing uses the same fallback to today as
            // the production date.
            if (!String.IsNullOrEmpty(ConsModule.Req.ToString()))
            {
                DateTime reqDateTmp;
                bool isDateReqCorrect = DateTime.TryParse(ConsModule.Req.ToString(), out reqDateTmp);
                if (isDateReqCorrect)
                {
                    reqDate.Date = reqDateTmp;
                }
                else
                {
                    reqDate.Date = DateTime.Today;
                }
            }
            else if (String.IsNullOrEmpty(ConsModule.Req.ToString()))
            {
                reqDate.Date = DateTime.Today;
            }

            // Must run before StartProcess, which reads the Def and Hide properties filled here.
            GetDefaults();
            StartProcess(ConsModule);

            btnCmpl.Clicked += BtnCmpl_Clicked;
            btnTags.Clicked += BtnTags_Clicked;
            saveIcon.Clicked += BtnSave_Clicked;
            autoTagIcon.Clicked += AutoTagIcon_Clicked;
            // Pressing enter in the work order entry reloads the order by the model's WOnum
            // through GetWO.
            entryWOValue.Entry.Completed += EntryWOValue_Completed;
            searchIcon.Clicked += SearchIcon_Clicked;
            // Supplies the search dialog model whose SearchText the action reads.
            var mainViewModel = new MainScreenInventoryViewModel();
            action = async () =>
            {
                // Read when the action starts, before any await, so it holds the text the user
                // submitted.
                var searchText = mainViewModel.ShippingSearchViewModel.SearchText;
                bool isConnected = await ValidateConnectivity();
                if (isConnected)
                {
                    // Closes the search dialog pushed by ShowSearchBar before loading starts.
                    await PopDialogAsync();
                    IsProcessing = true;
                    ConsumptionMainModuleViewModule cmmTmp = new ConsumptionMainModuleViewModule();
                    double wo = 0;
                    // Text that does not parse, or parses to zero, becomes 0 and starts a new
                    // order. "1520" loads order 1520, while "" or "abc" gives 0.
                    wo = double.TryParse(searchText, out wo) ? wo : 0;
                    if (wo != 0)
                    {
                        isNewWorkOrd = false;
                        cmmTmp.WOnum = wo;
                        // Fills only the temporary model, so the bound page is untouched until one
                        // of the branches below rebinds it.
                        await cmmTmp.GetWorOrderInfo();
                        // On a lookup error the page binds a cleared model with Complete and Tags
                        // disabled, so the earlier order is no longer shown for editing.
                        if (cmmTmp.RootWorkOrder.errors.Count > 0)
                        {
                            //Error getting information
                            await MessageBox.Show(cmmTmp.ErrorMessage, false, true);
                            mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                            cmmTmp.ClearValues();
                            DissableButtons();
                            cmmTmp.ValidateListOrderHeader();
                            this.BindingContext = cmmTmp;
                            OrderInfo = cmmTmp.WorkOrder;
                            model = cmmTmp;
                        }
                        else if (cmmTmp.Completed) 
                        {
                            // A completed order is not bound, so the page keeps whatever order it
                            // showed before.
                            await MessageBox.Show($"Work Order {wo} is already completed. Please try a different one.", false, true);
                            mainViewModel.ShippingSearchViewModel.SearchText = string.Empty;
                        }
                        else
                        {
                            //get result ok        
                            cmmTmp.ValidateListOrderHeader();
                            // StartProcess rebinds the page. Because isNewWorkOrd is false here,
                            // no defaults overwrite the loaded values.
                            StartProcess(cmmTmp);
                        }
                    }
                    else
                    {
                        //New work order
                        isNewWorkOrd = true;
                        // isNewWorkOrd is true, so StartProcess applies the defaults to this fresh
                        // model.
                        cmmTmp.ValidateListOrderHeader();
                        StartProcess(cmmTmp);
                    }
                    IsProcessing = false;
                    cmmTmp = null;
                }
            };
            mainViewModel.ImplementSearchBar(MainScreenInventoryViewModel.MenuOptions.Consumption);
            // Cancel runs the same action as search, so the text in the search box decides between
            // loading an order and starting a new one.
            mainViewModel.ShippingSearchViewModel.CancelText = "New  Order";
            mainViewModel.ShippingSearchViewModel.OnCancelDelegate = action;
            mainViewModel.ShippingSearchViewModel.OnSearchDelegate = action;
            searchBar = new Common.UI.Controls.HHHeaderSearchBar(mainViewModel.ShippingSearchViewModel, true);
            // The numeric keyboard matches the double parse done by the action.
            searchBar.Keyboard = Keyboard.Numeric;

            actionFocus = () =>
            {
                searchBar.Focus();
            };

            // Completing the search bar also runs the action, after its own connectivity check.
            searchBar.Completed += SearchBar_Completed;
        }

        /// <summary>
        /// For each field code, reads a default value with GetValueFromCodesMaster and a hide
        /// setting with GetSequenceDef, waiting on each call with .Result.
        /// </summary>
        private void GetDefaults()
        {
            ProdDateDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("PRODDATE").Result;
            ProdDateHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("PRODDATE").Result;

            LocationDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("LOC").Result;
            LocationHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("LOC").Result;

            OrdNumDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("ORDNUM").Result;
            OrdNumHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("ORDNUM").Result;

            RefNumDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("REFNUM").Result;
            RefNumHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("REFNUM").Result;

            ClientDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("RWOCUST").Result;
            ClientHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("RWOCUST").Result;

            ReqDateDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("REQDATE").Result;
            ReqDateHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("REQDATE").Result;

            RemanDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("RWOVEND").Result;
            RemanHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("RWOVEND").Result;

            MachineCenterDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("MACHINECENTR").Result;
            MachineCenterHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("MACHINECENTR").Result;

            ShiftDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("SHIFT").Result;
            ShiftHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("SHIFT").Result;

            RunNumDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("RUNNUM").Result;
            RunNumHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("RUNNUM").Result;

            StatusDef = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster("").Result;
            StatusHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef("").Result;

        }

        /// <summary>
        /// Implementing of SearchBar
        /// </summary>

        private async Task ShowSearchBar()
        {
            try
            {
                IsProcessing = true;
                // Pushed as non-dismissable so the user cannot close it; the shared action closes
                // it with PopDialogAsync.
                await PushDialogAsync(this.searchBar, null, Common.UI.Pages.DialogMode.ModalNonDismissable);
                IsProcessing = false;
            }
            catch (Exception)
            {
                // Rethrows unchanged, so callers see the original exception and stack.
                throw;
            }
        }

        /// <summary>
        /// Controls
        /// </summary>
        /// <param name="ConsModule"></param>
        private void StartProcess(ConsumptionMainModuleViewModule ConsModule)
        {
            // Buttons are enabled once the first header has a nonzero number. Nothing here
            // disables them, so a new order keeps whatever button state was already set.
            if (ConsModule.WorkOrder?.Count > 0 && ConsModule.WorkOrder[0].rwoNum != 0)
            {
                EnableButtons();
            }
            // Only new orders receive defaults; a loaded order is just rebound below.
            if (isNewWorkOrd)
            {
                // The production date default fills only an empty value, so a date already on the
                // model wins.
                if(String.IsNullOrEmpty(ConsModule.ProdDate) && !String.IsNullOrEmpty(ProdDateDef))
                {
                    ConsModule.ProdDate = ProdDateDef;
                }
                // A ProdDateHide of "yes" becomes "YES" and hides the field, while "no" or an
                // empty value leaves it visible.
                if(!String.IsNullOrEmpty(ProdDateHide) && ProdDateHide.ToUpper() == "YES")
                    ConsModule.ProdDateVisible = false;

                // Unlike the production date, the location default replaces any existing value
                // whenever it is set.
                if (!String.IsNullOrEmpty(LocationDef))
                {
                    cboLoc.SelectedIndex = cboLoc.Items.IndexOf(LocationDef);
                    ConsModule.Loc = LocationDef;
                }
                if (!String.IsNullOrEmpty(LocationHide) && LocationHide.ToUpper() == "YES")
                    ConsModule.LocationVisible = false;
                   

                if(!String.IsNullOrEmpty(OrdNumDef))
                {
                    ConsModule.OrderNum = Convert.ToDouble(OrdNumDef);
                }
                if(!String.IsNullOrEmpty(OrdNumHide) && OrdNumHide.ToUpper() == "YES")
                    ConsModule.OrdNumVisible = false;

                if(!String.IsNullOrEmpty(RefNumDef))
                {
                    ConsModule.MfgRef = RefNumDef;
                }
                if(!String.IsNullOrEmpty(RefNumHide) && RefNumHide.ToUpper() == "YES")
                    ConsModule.RefNumVisible = false;

                // The client and shift defaults are applied even when they are empty. An
                // empty-string default selects the blank first entry and clears the value.
                cboClient.SelectedIndex = cboClient.Items.IndexOf(ClientDef);
                ConsModule.Client = ClientDef;
                if (!String.IsNullOrEmpty(ClientHide) && ClientHide.ToUpper() == "YES")
                    ConsModule.ClientVisible = false;
                   

                // Req is filled from the default only when its text form is empty.
                if(String.IsNullOrEmpty(ConsModule.Req.ToString()) && !String.IsNullOrEmpty(ReqDateDef))
                {
                    ConsModule.Req = ReqDateDef;
                }
                if(!String.IsNullOrEmpty(ReqDateHide) && ReqDateHide.ToUpper() == "YES")
                    ConsModule.ReqDateVisible = false;

                if(!String.IsNullOrEmpty(RemanDef))
                {
                    cboVendor.SelectedIndex = cboVendor.Items.IndexOf(RemanDef);
                    ConsModule.Reman = RemanDef;
                }
                if(!String.IsNullOrEmpty(RemanHide) && RemanHide.ToUpper() == "YES")
                    ConsModule.RemanVisible = false;
                    
                if(!String.IsNullOrEmpty(MachineCenterDef))
                {
                    cboMachCentr.SelectedIndex = cboMachCentr.Items.IndexOf(MachineCenterDef);
                    ConsModule.MachinCenter = MachineCenterDef;
                }
                if(!String.IsNullOrEmpty(MachineCenterHide) && MachineCenterHide.ToUpper() == "YES")
                    ConsModule.MachCenterVisible = false;

                cboShift.SelectedIndex = cboShift.Items.IndexOf(ShiftDef);
                ConsModule.Shift = ShiftDef;
                if (!String.IsNullOrEmpty(ShiftHide) && ShiftHide.ToUpper() == "YES")
                    ConsModule.ShiftVisible = false;
                   

                if(!String.IsNullOrEmpty(RunNumDef))
                {
                    ConsModule.Run = Convert.ToDouble(RunNumDef);
                }
                if(!String.IsNullOrEmpty(RunNumHide) && RunNumHide.ToUpper() == "YES")
                    ConsModule.RunNumVisible = false;

                // The date pickers are set again because ProdDate and Req may have just been
                // filled from defaults, while the constructor set them from the earlier values.
                if (!String.IsNullOrEmpty(ConsModule.ProdDate))
                {
                    DateTime prodDateTmp;
                    bool isDateProdCorrect = DateTime.TryParse(ConsModule.ProdDate, out prodDateTmp);
                    if (isDateProdCorrect)
                    {
                        prodDate.Date = prodDateTmp;
                    }
                    else
                    {
                        prodDate.Date = DateTime.Today;
                    }
                }
                else if (String.IsNullOrEmpty(ConsModule.ProdDate))
                {
                    prodDate.Date = DateTime.Today;
                }

                if (!String.IsNullOrEmpty(ConsModule.Req.ToString()))
                {
                    DateTime reqDateTmp;
                    bool isDateReqCorrect = DateTime.TryParse(ConsModule.Req.ToString(), out reqDateTmp);
                    if (isDateReqCorrect)
                    {
                        reqDate.Date = reqDateTmp;
                    }
                    else
                    {
                        reqDate.Date = DateTime.Today;
                    }
                }
                else if (String.IsNullOrEmpty(ConsModule.Req.ToString()))
                {
                    reqDate.Date = DateTime.Today;
                }

            }

            // These three assignments keep the bindings, the saved header list and the handlers'
            // model in step. The search error path in the constructor sets the same three.
            BindingContext = ConsModule;
            OrderInfo = ConsModule.WorkOrder;
            model = ConsModule;
        }

        /// <summary>
        /// Runs the shared search action only when online; the action checks connectivity again
        /// itself.
        /// </summary>
        private async void SearchBar_Completed(object sender, bool e)
        {
            var isConnected = await ValidateConnectivity();

            if (isConnected)
            {
                action?.Invoke();
            }
        }


        private async void SearchIcon_Clicked(object sender, EventArgs e)
        {
            var isConnected = await ValidateConnectivity();


            if (isConnected)
            {
                // Shows the search dialog only after the connectivity check passes.
                await ShowSearchBar();
            }
        }

        private void EnableButtons()
        {
            btnCmpl.IsEnabled = true;
            btnTags.IsEnabled = true;
        }

        private void DissableButtons()
        {
            btnCmpl.IsEnabled = false;
            btnTags.IsEnabled = false;
        }


        private async void AutoTagIcon_Clicked(object sender, EventArgs e)
        {
            var isConnected = await ValidateConnectivity();

            if (isConnected)
            {
                // AutoTagReuse is called without await, and its outcome is read from
                // AutoTagMessage right afterwards.
                model.AutoTagReuse();
                await MessageBox.Show(model.AutoTagMessage, false, true);
            }
        }

        private async void EntryWOValue_Completed(object sender, EventArgs e)
        {
            var isConnected = await ValidateConnectivity();

            if (isConnected)
            {
                await GetWO();
            }
        }

        private async Task GetWO()
        {
            // A WOnum of zero means there is no order to fetch, so nothing happens and no message
            // is shown.
            if (model.WOnum != 0)
            {
                // Captured before the reload, so the message names the number that was requested.
                var WOSearchText = model.WOnum.ToString();
                await model.GetWorOrderInfo();
                if (model.Completed)
                {
                    await MessageBox.Show($"Work Order {WOSearchText} is already completed. Please try a different one.", false, true);
                }
                else
                {
                    // On success, OrderInfo is refreshed so that a later save writes to the
                    // reloaded headers; BindingContext and model stay the same object.
                    if (model.WorkOrder?.Count > 0)
                    {
                        EnableButtons();
                        OrderInfo = model.WorkOrder;
                    }
                    else
                    {
                        // With no headers and no errors, nothing is shown.
                        if (model.RootWorkOrder.errors.Count > 0)
                            //Error getting information
                            await MessageBox.Show(model.ErrorMessage, false, true);                    
                    }
                }
            }
        }

        /////////////////////////////
        // Save
        ///////////////////////////// 
        private async void BtnSave_Clicked(object sender, EventArgs e)
        {
            var isConnected = await ValidateConnectivity();

            if (isConnected)
            {
                // An empty run entry is set to "0" before the form is copied.
                if (string.IsNullOrEmpty(entryRunValue.Text))
                {
                    entryRunValue.Text = "0";
                }
                // The condition holds for any index of 0 or more. An index of -1, meaning no
                // selection, leaves the model's previous value in place.
                if (cboClient.SelectedIndex == 0 || cboClient.SelectedIndex > 0)
                {
                    model.Client = cboClient.Items[cboClient.SelectedIndex];
                }
                if (cboLoc.SelectedIndex == 0 || cboLoc.SelectedIndex > 0)
                {
                    model.Loc = cboLoc.Items[cboLoc.SelectedIndex];
                }
                if (cboMachCentr.SelectedIndex == 0 || cboMachCentr.SelectedIndex > 0)
                {
                    model.MachinCenter = cboMachCentr.Items[cboMachCentr.SelectedIndex];
                }
                if (cboShift.SelectedIndex == 0 || cboShift.SelectedIndex > 0)
                {
                    model.Shift = cboShift.Items[cboShift.SelectedIndex];
                }
                if(cboVendor.SelectedIndex == 0 || cboVendor.SelectedIndex > 0)
                {
                    model.Reman = cboVendor.Items[cboVendor.SelectedIndex];
                }


                //Additional Values
                OrderInfo[0].loc = model.Loc;
                // Only the Date part is formatted, so the time is always midnight, "00:00:00".
                OrderInfo[0].prodDate = prodDate.Date.ToString("yyyy-MM-dd HH:mm:ss");
                // Element 0 is the only header written, so OrderInfo must hold at least one entry
                // or the indexing throws.
                OrderInfo[0].requiredDate = reqDate.Date.ToString("yyyy-MM-dd HH:mm:ss");
                OrderInfo[0].mfgRef = model.MfgRef;
                OrderInfo[0].machineCenter = model.MachinCenter;
                OrderInfo[0].ordNum = model.OrderNum;
                OrderInfo[0].rwoVendor = model.Reman;
                OrderInfo[0].shift = model.Shift;
                OrderInfo[0].rwoCust = model.Client;
                OrderInfo[0].rwoRunNumber = model.Run;
                OrderInfo[0].rwoStatus = model.Status;
                OrderInfo[0].rwoNum = model.RwoNum;

                // Nothing is saved unless the user answers Yes.
                bool confirm = await MessageBox.Show("Information will be saved. Do you want to continue?", "LumberTrack Consumption", Brironix.LumberTrack.Common.UI.Controls.MessageBoxButtons.YesNo, this);
                if (confirm)
                {
                    try
                    {
                        // The result is read straight after construction, so building this view
                        // model performs the save.
                        SaveOrderHeaderViewModel saveVM = new SaveOrderHeaderViewModel(OrderInfo);
                        if (saveVM.ResultOK)
                        {
                            // The returned number becomes WOnum and GetWO reloads it. A new order
                            // thus becomes an existing one, with Tags and Complete enabled if
                            // headers come back.
                            model.WOnum = saveVM.WOnum;
                            SoundPlayer.PlaySuccess();
                            await GetWO();
                        }
                        else
                        {
                            SoundPlayer.PlayError();
                        }
                        await MessageBox.Show(saveVM.ResultMessage, false, true);
                        saveVM = null;
                    }
                    catch (AggregateException ex)
                    {
                        // If the AggregateException wraps a PickingRemoteException, the app is
                        // reset through ILumberTrackApp.
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                        }
                    }
                }
            }
        }

        /////////////////////////////
        // Get Tags
        /////////////////////////////
        private async void BtnTags_Clicked(object sender, EventArgs e)
        {
            var isConnected = await ValidateConnectivity();

            if (isConnected)
            {
                try
                {
                    var tmp = new ConsumptionEnterTagViewModel();
                    // The conversion happens before the zero check; a zero number only produces
                    // the alert.
                    tmp.WOnum = Convert.ToInt32(model.RwoNum);
                    if (model.RwoNum == 0)
                    {
                        await MessageBox.Alert("Please enter a valid Work Order Number.", false, false, false);
                    }
                    else
                    {
                        // GetTagCount is called without await, and RootTagCount.errors then
                        // decides between showing a message and navigating.
                        tmp.GetTagCount();
                        if (tmp.RootTagCount.errors.Any())
                        {
                            //Error Getting counters
                            await MessageBox.Show(tmp.RootMessage,false,true);
                        }
                        else
                        {
                            //Get Result OK
                            await Navigation.PushAsync(new ConsumptionEnterTag(tmp));
                        }
                        
                    }
                }
                catch (AggregateException ex)
                {
                    if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                    }
                }
            }
        }


        /////////////////////////////
        // Complete
        /////////////////////////////
        private void BtnCmpl_Clicked(object sender, EventArgs e)
        {
            // The work is posted with BeginInvokeOnMainThread so dialogs and navigation happen on
            // the UI thread; the handler itself returns at once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var isConnected = await ValidateConnectivity();

                if (isConnected)
                {
                    // Reloads first so Completed reflects the server. GetWO has already shown the
                    // "already completed" message, so the return below is silent.
                    await GetWO();
                    if (model.Completed)
                    {
                        return;
                    }
                    if (model.RwoNum == 0)
                    {
                        await MessageBox.Alert("Please enter a valid Work Order Number.", false, false, false);
                    }
                    else
                    {
                        // The same model object is passed on, with WOnum now set from RwoNum.
                        model.WOnum = Convert.ToInt32(model.RwoNum);
                        var WOnavigate = new ConsumptionStatusChange(model);
                        await Navigation.PushAsync(WOnavigate);
                    }
                }   
            });            
        }

        private Task<bool> ValidateConnectivity()
        {
            // Runs on a pool thread. When Wi-Fi is off it shows the alert and returns false, and
            // every caller then stops.
            return Task.Run(async () =>
           {
            bool isConnected = false;
               // Only the session's Wi-Fi flag is consulted.
               if ( this.session.IsWifiConnected)
               {
                   isConnected = true;
               }
               else
               {
                   await MessageBox.Alert("Please, verify your Network Connection.", true, false, true);
               }

               return isConnected;
           });
        }
    }
}
