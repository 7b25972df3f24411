/*
 * Lists the work-order tags waiting for consumption, lets the user send the selected tag or purge
 * every local tag, and opens a detail page for a tapped entry. Send and Purge follow the same
 * steps: they refuse a tag that already has an archive entry, make sure the session has a machine
 * scanner code, and check that the database can be reached. Send then creates the WIL file,
 * archives the tag, marks its rows consumed, records a file history entry and leaves the page.
 * Purge instead deletes the local tag table and rebinds a fresh view model. The woTag field holds
 * the tag the buttons act on, and session.Dates carries a timestamp from GetInfoForfiles into the
 * history record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.ORM;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchListConsumption : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// Replaced on every OnAppearing and after a purge, so it can differ from the object that
        /// Refresh binds.
        /// </summary>
        BatchListConsumptionViewModel consViewModel;
        ILocalBase LocalDB = null;
        WorkOrderTagsCust woTag;
        string location;

        Session session = null;
        ILumberTrackApp currentApp;
        public List<ToolbarItem> Icons { get; set; }

        /// <summary>
        /// Send mode, read once at construction; only Constants.SENDWIL has a branch in
        /// SendIcon_Clicked.
        /// </summary>
        string sendConfig;
        bool successValidate = true;


        public BatchListConsumption()
        {
            InitializeComponent();
            // Blocks on the task's Result, so the constructor does not return until the send
            // configuration is known.
            sendConfig = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig().Result;
            var app = (App)Application.Current;
            this.currentApp = (ILumberTrackApp)Application.Current;
            this.session = (Session)app.Session;
            Icons = new List<ToolbarItem>();
            // Copies the toolbar items declared in XAML into Icons, keeping them in a separate
            // list.
            foreach (var item in this.ToolbarItems)
            {
                Icons.Add(item);
            }
            this.consViewModel = new BatchListConsumptionViewModel();
            LocalDB = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance);

            this.BindingContext = consViewModel;

            // Captures whatever is selected while the page is being built. After that, OnAppearing
            // sets woTag to the preselected first row and tapping a row replaces it; Send and
            // Purge act on woTag.Tag.
            woTag = (WorkOrderTagsCust)TagList.SelectedItem;
            TagList.ItemTapped += TagList_ItemTapped;

            this.TagList.Focus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            consViewModel = new BatchListConsumptionViewModel();
            this.BindingContext = consViewModel;


            // Preselects the first row, or null when the list is empty, so a send right after the
            // page appears acts on that row.
            TagList.SelectedItem = consViewModel.WorkOrderList.FirstOrDefault();
            woTag = (WorkOrderTagsCust)TagList.SelectedItem;
        }

        /// <summary>
        /// Doubles each single quote so the tag can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil, and null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                var taskRes = successValidate;
                successValidate = true;
                return taskRes;
            });
        }

        /// <summary>
        /// Only when no IDevice service is registered and the session has no machine scanner code
        /// does it ask for one; otherwise it finishes without doing anything.
        /// </summary>
        private Task ValidateDevice()
        {
            return Task.Run(async () =>
            {
                var w = DependencyService.Get<IDevice>();

                if (w == null && string.IsNullOrWhiteSpace(session.MachineScannerCode))
                {
                    var mac = await RegisterMACAddress();
                }
            });
        }

        /// <summary>
        /// Copies the app's registration data into DeviceMacForId and asks the platform for the
        /// machine scanner code, which goes into the session only when the call reports success.
        /// The task always returns an empty string.
        /// </summary>
        private Task<string> RegisterMACAddress()
        {
            var result = string.Empty;

            return Task.Run(async () =>
            {
                this.currentApp.DeviceMacForId = this.currentApp.RegData;

                var mac = this.currentApp.DeviceMacForId == null ? string.Empty : this.currentApp.DeviceMacForId.MacForID;

                var macs = "BtMac" + mac;

                var resultmachine = await DependencyService.Get<IDependencyFunctionCalls>().GetMachineCodeScanner();

                if (resultmachine.Item1 == true)
                {
                    this.session.MachineScannerCode = resultmachine.Item2;
                }

                return result;
            });
        }

        /// <summary>
        /// woTag must be set before this runs. A tag whose number already appears in
        /// currentApp.AllTagsArchive is treated as in process and is not sent.
        /// </summary>
        async void SendIcon_Clicked(object sender, EventArgs e)
        {
            var result = false;
            var inProcess = this.currentApp.AllTagsArchive.Any(w => woTag.Tag == w.TRANSACTION_NUMBER);
            if (!inProcess)
            {
                await ValidateDevice();
                try
                {
                    await DependencyService.Get<IDependencyFunctionCalls>().CheckDatabaseConnectable();
                    result = true;
                }
                catch (Exception ex)
                {
                    // On a failed connectivity check the error page gets the app's error text, and
                    // IssueVariable gets the machine code, or a no-machine-code notice, followed
                    // by the database location.
                    session.ErrorData.AppLevelErrorTitle = " Validate Connectivity";
                    session.ErrorData.AppLevelErrorInfo = this.currentApp.SErrorInAppl;
                    this.currentApp.IssueVariable = (session.MachineScannerCode == null) ? "No Machine Code!!!" + "  " + session.DataBaseLocation : session.MachineScannerCode + "  " + session.DataBaseLocation;
                    var newpage = new ErrorPages();
                    await this.Navigation.PushModalAsync(newpage, true);
                    result = false;
                }

                if (result)
                {

                    string file;

                    // A missing machine code counts as empty, so the serial number alone forms
                    // appSerial.
                    var partition = session.MachineScannerCode == null ? string.Empty : session.MachineScannerCode;

                    var appSerial = partition + session.SerialCode;

                    var stats = Constants.CONSUME;

                    if (result)
                    {
                        switch (sendConfig)
                        {
                            case Constants.SENDWIL:
                                // Sets session.Dates and location before the WIL file is created
                                // for the selected tag.
                                await GetInfoForfiles(sendConfig + "_" + stats);

                                try
                                {
                                    var reswil = await DependencyService.Get<IDependencyFunctionCalls>().CreateWILFile(woTag.Tag);
                                }


                                catch (Exception ex)
                                {
                                    session.ErrorData.AppLevelErrorTitle = sendConfig + " File Creation";
                                    session.ErrorData.AppLevelErrorInfo = this.currentApp.SErrorInAppl;
                                    var newpage = new ErrorPages();
                                    await this.Navigation.PushModalAsync(newpage, true);
                                    // Returns before anything is archived or marked consumed, so
                                    // the tag stays in the list and can be sent again.
                                    return;
                                }

                                break;
                        }

                        var m_Transfer = 0;
                        var historyId = 0;
                        AllTagsArchive archive = new AllTagsArchive();
                        await Task.Run(() =>
                        {
                            m_Transfer += 1;

                            // Finds the highest Id in this table and adds one, because new rows
                            // get their Id here. Ids 3 and 7 give 8, and an empty table gives 0.
                            var WorkOrderTagList = LocalDB.Index<WorkOrderTagsCust>();
                            var idx = 0;

                            if (WorkOrderTagList.Count > 0)
                            {
                                idx = WorkOrderTagList.Max(p => p.Id) + 1;
                            }

                            var workOrderTagList = new WorkOrderTagsCust();
                            workOrderTagList = LocalDB.Query<WorkOrderTagsCust>(Constants.QRYWORKTAGS + EscapeSql(woTag.Tag) + "'").FirstOrDefault();

                            var archiveList = LocalDB.Index<AllTagsArchive>();
                            var archiveid = 0;
                            if (archiveList.Count > 0)
                            {
                                archiveid = archiveList.Max(p => p.Id) + 1;
                            }

                            // historyId is declared outside the task because the history record
                            // built after the task needs it.
                            var historyList = LocalDB.Index<FileConsumption>();
                            if (historyList.Count > 0)
                            {
                                historyId = historyList.Max(p => p.Id) + 1;
                            }

                            switch (sendConfig)
                            {
                                case Constants.SENDWIL:

                                    // Collects every row of the tag that has not been consumed
                                    // yet, which can be several lines under one transaction
                                    // number.
                                    WorkOrderTagList = LocalDB.Query<WorkOrderTagsCust>("Select * From WorkOrderTagsCust Where CONSUMED = 0 and TransNo ='" + EscapeSql(woTag.Tag) + "'");

                                    workOrderTagList = new WorkOrderTagsCust();
                                    workOrderTagList = LocalDB.Query<WorkOrderTagsCust>(Constants.QRYWORKTAGS + EscapeSql(woTag.Tag) + "'").FirstOrDefault();

                                    archive.Id = archiveid;
                                    archive.TRANSACTION_NUMBER = workOrderTagList.TransNo;
                                    archive.STOCKED_DATE = workOrderTagList.Transdate;
                                    archive.LUMBER_TAG_OWNER = workOrderTagList.AssigneeName;
                                    archive.STYLE_GLUE_TYPE = workOrderTagList.GlueType;
                                    archive.JOB_ID = workOrderTagList.JobId;
                                    archive.PART_NUMBER = workOrderTagList.PartNo;
                                    archive.STYLE_ID = workOrderTagList.TstyleId;
                                    archive.WORK_ORDER_ID = workOrderTagList.Wono;
                                    archive.WORK_ORDER_SUB = workOrderTagList.Wosub;

                                    // Rows are marked consumed only after the archive row is
                                    // inserted. That archive row is also what makes later Send and
                                    // Purge presses see the tag as in process.
                                    if (LocalDB.Insert(archive) != 0)
                                    {
                                        foreach (var item in WorkOrderTagList)
                                        {
                                            item.Consumed = 1;

                                            // Tries an update first and falls back to an insert
                                            // when no row changed. If both report zero, the loop
                                            // stops and the remaining rows stay unconsumed.
                                            if (LocalDB.Update(item) == 0 && LocalDB.Insert(item) == 0)
                                            {
                                                break;
                                            }
                                        }
                                    }



                                    break;
                            }
                        });

                        // Called again to set a new session.Dates; the history record below takes
                        // both its StockedDate and its file name from this later timestamp.
                        await GetInfoForfiles(sendConfig + "_" + session.Dates + "_" + stats);

                        // Binds a newly built view model so the consumed tag no longer shows in
                        // the list.
                        Refresh();

                        this.TagList.SelectedItem = consViewModel.WorkOrderList.FirstOrDefault();

                        file = session.Dates;

                        // The file name joins the app id, the machine code with the serial code,
                        // and the timestamp, for example AppId_MCSerial_ddMMyyyyHHmmss.txt.
                        var histories = new FileConsumption()
                        {
                            Id = historyId,
                            TransNo = woTag.Tag,
                            StockedDate = session.Dates,
                            FileName = session.AppId + "_" + appSerial + "_" + file + ".txt",
                            SentBy = session.PersonnelID,
                            SentDate = DateTime.Now
                        };

                        // The history entry is written only when WIL file creation did not fail.
                        LocalDB.Insert(histories);

                        // Leaves the page after the history is stored; on the error paths above
                        // the page stays open.
                        await Navigation.PopAsync();
                    }

                }
                else
                {
                    await DisplayAlert("Validation", "There is a process in queue.", "OK");
                }
            }
        }

        /// <summary>
        /// Fetches the app's local INI path into the location field and stamps session.Dates in
        /// ddMMyyyyHHmmss form. The file name and path it builds stay local, and the task returns
        /// false.
        /// </summary>
        private Task<bool> GetInfoForfiles(string status)
        {
            bool result = false;
            DateTime dteDateTime = DateTime.Now;
            string strFile = string.Empty;
            string path = string.Empty;

            return Task.Run(async () =>
            {
                location = await DependencyService.Get<IDependencyFunctionCalls>().GetIniLocalPathForAPP();

                dteDateTime = DateTime.Now;
                strFile = status + "_" + dteDateTime.Year + "_" + Constants.PostConsumptionString + "_" + session.EnterprisePath + "_" + session.SerialCode + "_" + session.AppId + ".txt";

                session.Dates = DateTime.Now.ToString("ddMMyyyyHHmmss");

                path = location + "/Consumption/";

                return result;
            });
        }

        /// <summary>
        /// Replaces the tag that Send and Purge act on; tapping a row does not change the page's
        /// binding context.
        /// </summary>
        void TagList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            woTag = (WorkOrderTagsCust)e.Item;
        }

        async void TapGesture_Tapped(object sender, EventArgs e)
        {
            // The tapped container's BindingContext must be a BeginningInventoryModel, or the cast
            // throws.
            var selectedModel = (BeginningInventoryModel)((TappableContainer)sender).BindingContext;

            var page = new ConsumptionDetail(selectedModel);
            await Navigation.PushModalAsync(page);
        }

        private void Refresh()
        {
            var model = new BatchListConsumptionViewModel();

            this.BindingContext = model;
        }

        /// <summary>
        /// Uses the same in-process and connectivity checks as Send, but works on the whole table
        /// rather than on the selected tag.
        /// </summary>
        async void Purge_Clicked(object sender, EventArgs e)
        {
            var result = false;
            var inProcess = this.currentApp.AllTagsArchive.Any(w => woTag.Tag == w.TRANSACTION_NUMBER);
            if (!inProcess)
            {
                await ValidateDevice();
                try
                {
                    await DependencyService.Get<IDependencyFunctionCalls>().CheckDatabaseConnectable();
                    result = true;
                }
                catch (Exception ex)
                {
                    session.ErrorData.AppLevelErrorTitle = " Validate Connectivity";
                    session.ErrorData.AppLevelErrorInfo = this.currentApp.SErrorInAppl;
                    this.currentApp.IssueVariable = (session.MachineScannerCode == null) ? "No Machine Code!!!" + "  " + session.DataBaseLocation : session.MachineScannerCode + "  " + session.DataBaseLocation;
                    var newpage = new ErrorPages();
                    await this.Navigation.PushModalAsync(newpage, true);
                    result = false;
                }
                if (result)
                {

                    await Task.Run(async () =>
                    {
                        await GetInfoForfiles(Constants.SYNCRECEIPT);

                        // Deletes every WorkOrderTagsCust row in the local database, not only the
                        // rows of the selected tag.
                        await LocalDB.TbDelete<WorkOrderTagsCust>();
                    });

                    startSyncConsumption();
                    DynamicSyncViewModel.GetState();
                    // Clears the old view model's list before a new view model is built and bound
                    // below.
                    consViewModel.WorkOrderList = new List<WorkOrderTagsCust>();
                    // Calls the base page's handler, not this class's override, so the first-row
                    // preselection in OnAppearing does not run here.
                    base.OnAppearing();
                    base.OnAppearing();
                    consViewModel = new BatchListConsumptionViewModel();
                    this.BindingContext = consViewModel;

                    WorkOrderTagsCust selecteditem = new WorkOrderTagsCust();

                    // Selects a new empty tag object, so woTag is not updated by this selection
                    // and still refers to the tag chosen before the purge.
                    this.TagList.SelectedItem = selecteditem;
                }
                else
                {
                    await DisplayAlert("Validation", "There is a process in queue.", "OK");
                }
            }
        }
    }
}
