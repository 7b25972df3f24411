/*
 * Drives the physical count list page. It shows the stored counts and lets the user pick one to
 * add tags to through a header search bar, open its tag or product list, edit or delete it, start
 * a new count, export counted work to text files, or purge exported data. The tapped count is kept
 * in PCitem, and most handlers copy its number, location and sub-location onto the shared view
 * model before calling GetTags, InsertTag, DeletePC or the status updates. Exporting first checks
 * the device licence through a web service registration when Wi-Fi is up and file sending is
 * configured. It then writes one file per count with the chosen status and marks each count it
 * writes. Many actions bind a fresh BatchPhysicalCountViewModel to rebuild the bound data, while
 * the model field keeps the instance that owns the list and the search bar, and
 * PickingRemoteException failures reset the whole app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Model;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchPhysicalCount : LumberTrack.Common.UI.Controls.HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// Owns PhysicalCountList, the search view model and the context properties (PCNumber,
        /// Location, SubLoc) set before its data calls; it is replaced in OnAppearing and when the
        /// search bar is closed.
        /// </summary>
        private BatchPhysicalCountViewModel model;
        /// <summary>
        /// Count last tapped in the list; null until the first tap. ExecuteCompleteAction, SeeItem
        /// and the delete handlers dereference it, while AddIcon_Clicked only uses it to prefill a
        /// new count when it is set.
        /// </summary>
        private PhysicalCount PCitem;
        /// <summary>
        /// Search delegate handed to the search view model; it runs the same tag insertion as
        /// pressing enter in the search bar.
        /// </summary>
        private Action action;
        private Common.UI.Controls.HHHeaderSearchBar searchBar;
        /// <summary>
        /// Focuses the header search bar once ShowSearchBar has pushed it as a dialog.
        /// </summary>
        private Action actionFocus;
        /// <summary>
        /// Path of the last export file written by GetInfoForfiles, quoted in the export success
        /// message.
        /// </summary>
        private string Location;
        /// <summary>
        /// Snapshot of the page's toolbar items taken at construction, so they can be re-added
        /// after counting clears the toolbar.
        /// </summary>
        private List<ToolbarItem> Icons;
        private Picking.Model.Session session;
        private ILumberTrackApp currentApp;
        /// <summary>
        /// File-sending setting read once at construction; compared with YES to decide whether
        /// exporting requires licence registration over Wi-Fi.
        /// </summary>
        private String sendConfig;
        private string subLoc;
        /// <summary>
        /// Set to false when the licence registration returns nothing, which switches the
        /// unlicensed message in SendIcon_Clicked from the licence count to a network warning.
        /// </summary>
        private bool SuccessValidate = true;

        public BatchPhysicalCount()
        {
            InitializeComponent();
            // Each row shows label/value pairs; the second item of each pair names the
            // PhysicalCount property bound to that label.
            CountList.ItemTemplate = new DataTemplate(() => Helpers.LabelPairsCell(("PC#:", "PCNumber"), ("ST:", "Status"), ("Loc:", "Loc"), ("Type:", "TT"), ("Started:", "Started"), ("TOTAL:", "TotalTags")));

            // Reading Result blocks the constructor until the dependency service returns the
            // setting.
            this.sendConfig = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig().Result;
            this.currentApp = (ILumberTrackApp)Xamarin.Forms.Application.Current;
            var mainInstance = (App)Xamarin.Forms.Application.Current;
            this.session = (Picking.Model.Session)mainInstance.Session;
            // Taken before any handler clears the toolbar, so the full set of icons is kept.
            Icons = ToolbarItems.ToList();
            model = new BatchPhysicalCountViewModel();
            BindingContext = model;
            CountList.SelectedItem = model.PhysicalCountList.FirstOrDefault();
            this.Title = "Physical Count";
            // Builds the header search bar and wires its cancel and search delegates against the
            // current model.
            this.DisplaySearchBox();

            // Wraps the async tag insertion so it can be stored as the search view model's search
            // delegate.
            this.action = async () =>
            {
                await this.ExecuteCompleteAction();
            };

            this.CountList.ItemTapped += CountList_ItemTapped;
            this.addIcon.Clicked += AddIcon_Clicked;
            this.sendIcon.Clicked += SendIcon_Clicked;
            this.purge.Clicked += Purge_Clicked;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The reload runs on the main thread because it resets the list's items source and the
            // binding context; clearing ItemsSource before assigning the new collection makes the
            // list drop its old rows.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.model = null;
                this.model = new BatchPhysicalCountViewModel();
                this.CountList.ItemsSource = null;
                this.CountList.ItemsSource = this.model.PhysicalCountList;
                BindingContext = this.model;
                // The new model needs its own search view model and delegates, so the search bar
                // is rebuilt for it.
                this.DisplaySearchBox();
                // The first count is preselected only when the list has items; an empty or null
                // list leaves the selection unchanged.
                if (model.PhysicalCountList?.Any() == true)
                {
                    CountList.SelectedItem = model.PhysicalCountList.First();
                }
            });


        }

        /// <summary>
        /// After a Yes, purges the counts through the model and, on success, binds a fresh model
        /// and shows its PCountList; a No or a failed purge leaves the page as it was.
        /// </summary>
        private async void Purge_Clicked(object sender, EventArgs e)
        {
            var confirm = await MessageBox.Show("Are you certain you want to purge all exported physical count data?", "LumberTrack Batch - Physical Count", MessageBoxButtons.YesNo, this);

            if (confirm)
            {
                // When the visible list is missing or empty, the counts in PCountList are copied
                // into it so Purge still receives them; a non-empty list is passed as it is.
                if (this.model.PhysicalCountList == null)
                {
                    this.model.PhysicalCountList = new System.Collections.ObjectModel.ObservableCollection<PhysicalCount>();
                }
                if (this.model.PhysicalCountList.Count == 0)
                {
                    if (this.model.PCountList.Any())
                    {
                        foreach (var item in this.model.PCountList)
                        {
                            this.model.PhysicalCountList.Add(item);
                        }
                    }
                }
                var couldPurge = await this.model.Purge(this.model.PhysicalCountList);
                if (couldPurge)
                {
                    // UI updates are posted to the main thread. The message shown comes from the
                    // model that ran the purge, and the model field still points to that instance
                    // afterwards.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        BindingContext = null;
                        var purgedModel = new BatchPhysicalCountViewModel();
                        BindingContext = purgedModel;
                        this.CountList.ItemsSource = null;
                        this.CountList.ItemsSource = purgedModel.PCountList;
                        await MessageBox.Show(this.model.MessagePurge, false, true);
                    });
                }
            }

        }

        /// <summary>
        /// Resolves to true when the session reports Wi-Fi; otherwise shows a network alert and
        /// resolves to false.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                bool result = false;

                if (session.IsWifiConnected)
                {
                    result = true;
                }
                else
                {
                    await Common.UI.Controls.MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                }

                return result;
            });
        }
        /// <summary>
        /// Licence check: the device is registered only with Wi-Fi and a send setting of YES in any
        /// letter case; otherwise IsDeviceLicensed keeps its previous value. IsProcessing is raised
        /// while it runs.
        /// </summary>
        private Task ValidateDevice()
        {
            return Task.Run(async () =>
            {
                this.IsProcessing = true;
                if (this.session.IsWifiConnected && this.sendConfig.ToUpper() == "YES")
                {
                    // The flag is set true first, then cleared by an empty reply or by any
                    // comma-separated entry equal to FALSE; a reply of TRUE,FALSE leaves the
                    // device unlicensed, while TRUE,TRUE keeps it licensed.
                    this.currentApp.IsDeviceLicensed = true;
                    string result = await RegisterMACAddress();
                    // A null or empty reply, which RegisterMACAddress also returns on any
                    // exception, counts as a failed registration and is recorded in
                    // SuccessValidate.
                    if (string.IsNullOrEmpty(result))
                    {
                        this.SuccessValidate = false;
                        this.currentApp.IsDeviceLicensed = false;
                    }
                    else
                    {
                        string[] validationList = result.Split(',');
                        foreach (var validation in validationList)
                        {
                            if (validation == "FALSE")
                            {
                                this.currentApp.IsDeviceLicensed = false;
                            }
                        }
                    }
                }
                this.IsProcessing = false;
            });
        }
        /// <summary>
        /// Sends the upper-cased settings type to the portal's registration call and returns its
        /// reply; any exception is swallowed and becomes an empty string, which ValidateDevice
        /// reads as failure.
        /// </summary>
        private async Task<string> RegisterMACAddress()
        {
            string result = string.Empty;
            await Task.Run(async () =>
            {
                try
                {
                    #region Mac Address for downloading
                    var webServiceClient = DependencyService.Get<IDependencyWebServicePortalData>();
                    result = await webServiceClient.RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper(), null);


                    #endregion
                }
                catch (Exception ex)
                {
                    result = string.Empty;
                }
            });

            return result;
        }

        /// <summary>
        /// Export entry point: checks the licence, asks whether to send WIP counts (status W) or
        /// resend sent ones (status S), checks again, and writes the files through GetInfoForfiles.
        /// </summary>
        private async void SendIcon_Clicked(object sender, EventArgs e)
        {
            string[] plcntStatusList = new string[]
            {
                "Send All WIP Transactions",
                "Resend All Sent Transactions"
            };

            // Validation runs before the option prompt and again inside each option, so the
            // licence state is rechecked right before writing.
            await this.ValidateDevice();
            if (currentApp.IsDeviceLicensed)
            {
                string issuccess = await Common.UI.Controls.MessageBox.Show(this, "Please select an option:",
                    true, true, plcntStatusList);
                string status = string.Empty;
                switch (issuccess)
                {
                    case "Send All WIP Transactions":
                        {
                            try
                            {
                                await this.ValidateDevice();
                                if (currentApp.IsDeviceLicensed)
                                {
                                    status = "W";
                                    if (await GetInfoForfiles(status))
                                    {
                                        // The file path is shown only when no alternative URL is
                                        // configured or the setting is exactly NO; this comparison
                                        // is case-sensitive, unlike the YES check in
                                        // ValidateDevice.
                                        string successMessage = string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative) || this.sendConfig == "NO" ?
                                            $"Export file(s) successfully created in {this.Location}." :
                                            "Export file(s) successfully created.";

                                        // The list is refilled in place from a fresh model, so the
                                        // collection the list view is bound to stays the same
                                        // instance and shows the counts as the fresh model loads
                                        // them.
                                        var newmodel = new BatchPhysicalCountViewModel();
                                        this.model.PhysicalCountList.Clear();
                                        foreach (var item in newmodel.PhysicalCountList)
                                        {
                                            this.model.PhysicalCountList.Add(item);
                                        }
                                        this.BindingContext = this.model;

                                        await Common.UI.Controls.MessageBox.Show(successMessage, false, true);

                                    }
                                    else
                                    {
                                        // A false result has two causes here: no Wi-Fi while
                                        // sending is configured, or no status W count that had any
                                        // tags or products.
                                        if (!this.session.IsWifiConnected && this.sendConfig.ToUpper() == "YES")
                                        {
                                            await Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false, true);
                                        }
                                        else
                                        {
                                            await Common.UI.Controls.MessageBox.Show("There are no WIP transactions.", false, true);
                                        }
                                    }
                                }
                                else
                                {
                                    await Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", Common.UI.Controls.MessageBoxButtons.OK, this);
                                }
                            }
                            catch (AggregateException ex)
                            {
                                // Only exceptions surfacing as AggregateException are handled; if
                                // any inner exception is a PickingRemoteException the app is
                                // reset, otherwise a save error is shown.
                                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                {
                                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                                }
                                else
                                {
                                    await Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Physical Count Files.", false, true);
                                }
                            }
                            break;
                        }
                    case "Resend All Sent Transactions":
                        {
                            try
                            {
                                await this.ValidateDevice();
                                if (currentApp.IsDeviceLicensed)
                                {
                                    status = "S";
                                    // The fresh model becomes the binding context, but
                                    // GetInfoForfiles below still filters the model field's list
                                    // for status S.
                                    BatchPhysicalCountViewModel batchProductLabelModel = new BatchPhysicalCountViewModel();
                                    this.BindingContext = batchProductLabelModel;
                                    if (await GetInfoForfiles(status))
                                    {
                                        string successMessage = string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative) || this.sendConfig == "NO" ?
                                            $"Export file(s) successfully created in {this.Location}." :
                                            "Export file(s) successfully created.";

                                        await Common.UI.Controls.MessageBox.Show(successMessage, false, true);
                                    }
                                    else
                                    {
                                        if (!this.session.IsWifiConnected && this.sendConfig.ToUpper() == "YES")
                                        {
                                            await Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false, true);
                                        }
                                        else
                                        {
                                            await Common.UI.Controls.MessageBox.Show("There are no sent transactions to be resent.", false, true);
                                        }
                                    }
                                }
                                else
                                {
                                    await Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", Common.UI.Controls.MessageBoxButtons.OK, this);
                                }
                            }
                            catch (AggregateException ex)
                            {
                                // Same reset-or-message handling as the WIP branch.
                                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                {
                                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                                }
                                else
                                {
                                    await Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Physical Count Files.", false, true);
                                }
                            }
                            break;
                        }
                }
            }
            else
            {
                // Reached when the licence check left the device unlicensed; SuccessValidate tells
                // a refused licence apart from a registration that returned nothing.
                if (this.SuccessValidate)
                {
                    await Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", Common.UI.Controls.MessageBoxButtons.OK, this);
                }
                else
                {
                    await Common.UI.Controls.MessageBox.Show("Network Connection does not support file transfers. Please verify.", false, true);
                }
            }


        }

        /// <summary>
        /// Writes one export file for each count in the model field's list whose Status equals the
        /// given code and that has at least one tag or product; returns true when at least one file
        /// was written.
        /// </summary>
        private async Task<bool> GetInfoForfiles(string status)
        {
            bool wasWrittenAFile = false;
            // The time is taken once, so all files from one call share the same timestamp and
            // differ only by prefix and PC number.
            DateTime time = DateTime.Now;

            string fileNamePC = string.Empty;
            string filepath = string.Empty;
            string PCType = string.Empty;
            var _PhysicalCounts = this.model.PhysicalCountList.Where(x => x.Status == status);

            if (_PhysicalCounts.Count() > 0)
            {
                foreach (var _PCnt in _PhysicalCounts)
                {
                    // The name is the prefix, the PC number padded to eight digits, yyMMdd, HHmmss
                    // plus milliseconds padded to two digits, then .txt. A tagged count 1234 gives
                    // PC_00001234_ and a non-tagged one gives PCNT_00001234_ before the time
                    // parts; 7 ms becomes 07, while 123 ms stays three digits.
                    var pstat = _PCnt.Tagged == 1 ? "PC_" : "PCNT_";
                    fileNamePC = pstat + _PCnt.PCNumber.ToString().PadLeft(8, '0') + "_" +
                                 time.Year.ToString().Substring(2) + time.Month.ToString().PadLeft(2, '0') + time.Day.ToString().PadLeft(2, '0') + "_" +
                                 time.Hour.ToString().PadLeft(2, '0') + time.Minute.ToString().PadLeft(2, '0') + time.Second.ToString().PadLeft(2, '0') +
                                 time.Millisecond.ToString().PadLeft(2, '0') + ".txt";
                    // GetTags takes no arguments, so the count's number and location are set on
                    // the model first.
                    this.model.PCNumber = _PCnt.PCNumber.ToString();
                    this.model.Location = _PCnt.Loc;

                    var productList = await this.model.GetTags();

                    // Counts with no tags or products produce no file and are not marked, so they
                    // keep their status.
                    if (productList.Count > 0)
                    {
                        var PCOptions = _PCnt.Tagged == 1 ? BatchPhysicalCountOptions.PhysicalCountOptions.Tagged.ToString() : BatchPhysicalCountOptions.PhysicalCountOptions.NonTag.ToString();
                        PCType = PCOptions;
                        // The storage permission is requested before each write, and the file is
                        // created only when it is granted; filepath is cleared first, so a refused
                        // permission does not reuse an earlier count's path.
                        filepath = string.Empty;
                        if (await IsAllowToUse<StoragePermission>(true))
                        {
                            filepath = DependencyService.Get<IDependencyExportFile>().CreatePCFile(fileNamePC, productList, PCType);
                        }
                        if (!string.IsNullOrEmpty(filepath))
                        {
                            // The count's status is updated only after the file exists, and the
                            // path is kept for the success message, so Location ends up holding
                            // the last file written.
                            await (this.model.UpdateSt(_PCnt.Loc, _PCnt.PCNumber));
                            Location = filepath;
                            wasWrittenAFile = true;
                        }

                    }
                    else
                    {
                        // OR-ing false leaves the flag as it was, so an empty count never clears a
                        // file written for an earlier count.
                        wasWrittenAFile |= false;
                    }

                    productList = null;
                }
            }
            fileNamePC = null;
            filepath = null;
            PCType = null;
            return wasWrittenAFile;
        }

        private async void SearchBar_Completed(object sender, bool e)
        {
            await this.ExecuteCompleteAction();
        }

        /// <summary>
        /// Adds the typed tag to the tapped count: the search text is read first, the count's
        /// context is copied onto the model, and the insert and status change run on the main
        /// thread.
        /// </summary>
        private async Task ExecuteCompleteAction()
        {
            // The returned task awaits this source, which is completed only after a successful
            // insert and status update or when an exception is caught here; the alert-only paths
            // leave it pending.
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                string searchText = this.model.SearchViewModel?.SearchText;

                await Task.Run(async () =>
                {
                    if (this.model.SearchViewModel != null)
                    {
                        // PCitem must already be set by a list tap, or these lines throw.
                        this.model.PCNumber = this.PCitem.PCNumber.ToString();
                        this.model.Location = this.PCitem.Loc;
                        this.model.SubLoc = this.PCitem.SubLoc;

                        if (!string.IsNullOrEmpty(searchText))
                        {
                            // The posted work is not awaited, so Task.Run finishes, and the fresh
                            // model below is bound, before InsertTag has run.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // InsertTag returning false is reported as a duplicate tag;
                                // otherwise UpdateStBack runs for the count's location and its
                                // number, parsed back from the string set above.
                                if (await this.model.InsertTag(searchText, this.PCitem.SubLoc))
                                {
                                    if (await this.model.UpdateStBack(this.model.Location, int.Parse(this.model.PCNumber)))
                                    {
                                        this.IsProcessing = true;
                                        await Common.UI.Controls.MessageBox.Alert("Tag successfully added.", true, false, true, true);

                                        // On success the text is cleared and the search bar is
                                        // pushed again, so the user can enter the next tag
                                        // straight away.
                                        this.model.SearchViewModel.SearchText = string.Empty;
                                        await this.ShowSearchBar();
                                        tcs.SetResult(true);
                                        this.IsProcessing = false;
                                    }
                                    else
                                    {
                                        await LumberTrack.Common.UI.Controls.MessageBox.Alert("An error occurred. Please verify the Tag Number.", false, false, true, false);
                                    }
                                }
                                else
                                {
                                    await LumberTrack.Common.UI.Controls.MessageBox.Alert("Duplicated tag. Please verify.", false, false, true, false);
                                }
                            });
                        }

                        else
                        {
                            await LumberTrack.Common.UI.Controls.MessageBox.Alert("Please enter a valid Tag Number.", false, false, true, false);
                        }


                    }

                });

                BatchPhysicalCountViewModel batchPhysicalCountModel = new BatchPhysicalCountViewModel();
                this.BindingContext = batchPhysicalCountModel;
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }

            await tcs.Task;
        }

        /// <summary>
        /// Remembers the tapped count and offers actions by its kind: tagged counts (Tagged 1) get
        /// Tags, Edit and Delete, while other counts get Count Products, View Products, Edit and
        /// Delete.
        /// </summary>
        private async void CountList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            string id = string.Empty;
            this.PCitem = (PhysicalCount)e.Item;
            string[] options;
            if(this.PCitem.Tagged == 1)
            {
                id = "Tags";
                options = new string[] { id, "Edit Physical Count", "Delete" };
            }
            else
            {
                id = "View Products";
                string id2 = "Count Products";
                options = new string[] { id2, id, "Edit Physical Count", "Delete" };
            }

            var result = await MessageBox.Show(this, "Please select an option:", true, true, options);

            switch (result)
            {
                case "Count Products":
                    try
                    {
                        if (this.PCitem.Tagged == 1)
                        {
                            // Clearing the toolbar hides the page icons while the header search
                            // bar is open; its cancel delegate re-adds them from Icons.
                            this.ToolbarItems.Clear();
                            model.pcOption = BatchPhysicalCountOptions.PhysicalCountOptions.Tagged;
                            try
                            {
                                await this.ShowSearchBar();
                            }
                            catch (AggregateException ex)
                            {
                                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                {
                                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                                }
                            }
                        }
                        else
                        {
                            // Non-tagged counts are counted on a separate page that receives this
                            // page's model and the count's number, location and counted-by value.
                            if (this.PCitem.Tagged == 0)
                            {
                                this.model.pcOption = BatchPhysicalCountOptions.PhysicalCountOptions.NonTag;
                                await Navigation.PushAsync(new BatchAddPhysicalCountNonTag(this.PCitem.PCNumber,
                                                                                    this.PCitem.Loc, this.model, this.PCitem.CountBy, true, null));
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
                    break;
                case "Tags":
                case "View Products":
                    try
                    {
                        // SeeItem is async void, so failures after its first await are handled by
                        // its own catch blocks, not by the one here.
                        SeeItem();
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                        }
                    }
                    break;
                case "Edit Physical Count":
                    try
                    {
                        // Tagged and non-tagged counts are both edited on the tagged page; it is
                        // opened with true here and with false from AddIcon_Clicked, and it also
                        // receives the count's Tagged value.
                        await Navigation.PushAsync(new BatchAddPhysicalCountTagged(this.PCitem.PCNumber.ToString(),
                                                                                   this.PCitem.Loc,
                                                                                   this.PCitem.SubLoc,
                                                                                   this.PCitem.CountBy,
                                                                                   true,
                                                                                   this.PCitem.Tagged));
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                        }
                    }
                    break;
                case "Delete":
                    try
                    {
                        var answer = await MessageBox.Show(string.Format("Physical Count # {0} will be deleted (including the assigned products/tags). Do you want to continue?", this.PCitem.PCNumber),
                                "LumberTrack Physical Count",
                                MessageBoxButtons.YesNo,
                                this);
                        if (answer)
                        {
                            // The model's delete message is shown whether or not the delete
                            // succeeded; only on success is the row removed from the bound list
                            // and a fresh model bound.
                            var success = await this.model.DeletePC(this.PCitem.PCNumber, this.PCitem.Loc);
                            await MessageBox.Show(this.model.MessageDelete, false, true);

                            if (success)
                            {
                                this.model.PhysicalCountList.Remove(this.PCitem);
                                BatchPhysicalCountViewModel physicalCountModel = new BatchPhysicalCountViewModel();
                                this.BindingContext = physicalCountModel;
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
                    break;
            }
        }

        /// <summary>
        /// Opens the tagged add page with false and Tagged 0. The last tapped count, when there is
        /// one, prefills number, location, sub-location and counted-by; otherwise all four are
        /// empty strings.
        /// </summary>
        private async void AddIcon_Clicked(object sender, EventArgs e)
        {
            string docNum = string.Empty;
            string loc = string.Empty;
            string subLoc = string.Empty;
            string countBy = string.Empty;
            if (this.PCitem != null)
            {
                docNum = this.PCitem.PCNumber.ToString();
                loc = this.PCitem.Loc;
                subLoc = this.PCitem.SubLoc;
                countBy = this.PCitem.CountBy;
            }

            await Navigation.PushAsync(new BatchAddPhysicalCountTagged(docNum, loc, subLoc, countBy, false, 0));
        }

        /// <summary>
        /// Loads the tapped count's tags or products through the model and passes them, with the
        /// count and model, to the listing page; the option passed follows the count's Tagged
        /// value.
        /// </summary>
        private async void SeeItem()
        {
            BatchPhysicalCountOptions.PhysicalCountOptions option;
            if (this.PCitem.Tagged == 1)
            {
                option = BatchPhysicalCountOptions.PhysicalCountOptions.Tagged;
            }
            else
            {
                option = BatchPhysicalCountOptions.PhysicalCountOptions.NonTag;
            }

            // Any exception, wrapped or not, is caught: a PickingRemoteException resets the app,
            // anything else is dropped and the listing page is not opened.
            try
            {
                this.model.PCNumber = this.PCitem.PCNumber.ToString();
                this.model.Location = this.PCitem.Loc;
                this.model.SubLoc = this.PCitem.SubLoc;
                var productList = await this.model.GetTags();

                await Navigation.PushAsync(new BatchPhysicalCountListedTags(this.PCitem.PCNumber, 
                                                                            this.PCitem.Loc,
                                                                            option, 
                                                                            this.model,
                                                                            this.PCitem, this.subLoc, 
                                                                            productList));
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                }
            }
            catch (Exception ex)
            {
                // An awaited failure arrives unwrapped, not as an AggregateException.
                if (ex is PickingRemoteException)
                {
                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                }
            }

        }

        /// <summary>
        /// Runs the same confirm-and-delete sequence as the Delete option of the list menu, with a
        /// different dialog caption.
        /// </summary>
        private async void BtnDeleteCountTag_Clicked(object sender, EventArgs e)
        {
            var answer = await MessageBox.Show(string.Format("Physical Count # {0} will be deleted (including the tags/products assigned to this). Do you want to continue?", this.PCitem.PCNumber),
                    "LumberTrack Consumption",
                    MessageBoxButtons.YesNo,
                    this);
            if (answer)
            {
                var success = await this.model.DeletePC(this.PCitem.PCNumber, this.PCitem.Loc);
                await MessageBox.Show(this.model.MessageDelete, false, true);

                if (success)
                {
                    this.model.PhysicalCountList.Remove(this.PCitem);
                    var physicalCountModel = new BatchPhysicalCountViewModel();
                    this.BindingContext = physicalCountModel;
                }
            }
        }

        /// <summary>
        /// Sets up the model's search view model and builds a new header search bar around it. It
        /// must run whenever model is replaced, since the bar and its delegates belong to that
        /// model's search view model.
        /// </summary>
        private void DisplaySearchBox()
        {
            this.model.ImplementSearchBar();
            this.model.SearchViewModel.CancelText = "Close";
            // Closing the bar pops the dialog, restores the saved toolbar icons and rebuilds the
            // model around the existing search view model, handing the search state to the new
            // instance.
            this.model.SearchViewModel.OnCancelDelegate = () =>
            {
                this.PopDialogAsync();

                foreach (var item in this.Icons)
                {
                    this.ToolbarItems.Add(item);
                }

                model = new BatchPhysicalCountViewModel(this.model.SearchViewModel);
                this.BindingContext = model;
            };

            // Pressing search runs the stored action, which adds the typed tag.
            this.model.SearchViewModel.OnSearchDelegate = action;

            searchBar = new Common.UI.Controls.HHHeaderSearchBar(this.model.SearchViewModel, true);
            searchBar.Keyboard = Keyboard.Text;
            // Enter in the bar runs the same tag insertion through SearchBar_Completed.
            searchBar.Completed += this.SearchBar_Completed;

            this.actionFocus = () =>
            {
                searchBar.Focus();
            };
        }

        /// <summary>
        /// Shows the search bar as a header dialog and focuses it; IsProcessing is raised only
        /// while the dialog is being pushed.
        /// </summary>
        private async Task ShowSearchBar()
        {
            this.IsProcessing = true;

            await this.PushDialogAsync(this.searchBar, this.actionFocus, Common.UI.Pages.DialogMode.Header);


            this.IsProcessing = false;
        }
    }
}
