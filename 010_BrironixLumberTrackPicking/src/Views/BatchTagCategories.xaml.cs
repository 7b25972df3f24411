/*
 * Lists tag categories on a page and exports them as XML, either the one selected row or all
 * listed rows, to local storage or to an offline send service. Toolbar icons and list taps lead
 * into CreateFile, which gathers the rows, marks their status through WIPTransLocalService, and
 * hands them to CreateExportFile and ExportXML. The configuration field, loaded in OnAppearing,
 * picks the destination in three places, so it has to be set before any send runs. Refresh
 * rebuilds the bound view model after each change, and the list's IsEnabled flag also acts as
 * state that limits the tap menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.CrossServices;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.LocalServices;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Picking.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchTagCategories : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
	{
        /// <summary>
        /// Resolved once in the constructor; ExportXML writes through it to either the local or the
        /// offline-service destination.
        /// </summary>
        readonly IDependencyExportFile dependencyExportFile;
        /// <summary>
        /// These four labels are shown in the tap menu and also matched in the switch of
        /// OnItemTapped, so renaming one changes both; none may contain a comma, because the menu
        /// is joined and split on commas.
        /// </summary>
        private const string EDIT_CATEGORIES = "Edit";
        private const string DELETE_CATEGORIES = "Delete";
        private const string SEND_ALL = "Send All WIP Transactons";
        private const string RESEND_ALL = "Resend All Sent Transactons";      

        private const string DELETE_MSG = "Are you certain you want to purge all exported tag categories data?";
        private const string TITLE_MSG = "LumberTrack Tag Categories";

        /// <summary>
        /// Captured from the app at construction and written into the MacAddress element of every
        /// exported file and into error logs.
        /// </summary>
        string macAddressVal = string.Empty;
        BatchTagCategoriesViewModel model;
        IDependencyCodesMasterActions codeMasterActions;
        
        /// <summary>
        /// Set only when ExportXML sends without error, and shown in the success message when files
        /// are stored locally.
        /// </summary>
        string pathStorage = "";
        bool canRun;
        ILumberTrackApp currentApp;
        /// <summary>
        /// Result of IsSendFileConfig, compared upper-cased with "NO": "NO" means local storage
        /// under a DropBox/ prefix, and any other value means the offline service.
        /// </summary>
        string configuration;
        /// <summary>
        /// Created in GetControlTemplate; Refresh reaches it through a null check because it may
        /// not exist yet.
        /// </summary>
        CounterStatusBar statusBar;

        public BatchTagCategories()
        {
            InitializeComponent();
            Title = "Tag Categories";
            codeMasterActions = DependencyService.Get<IDependencyCodesMasterActions>();
            dependencyExportFile = DependencyService.Get<IDependencyExportFile>();
            this.addIcon.Clicked += this.OnIconClicked;
            this.sendIcon.Clicked += this.OnSendIcon_Clicked;
            this.purgeIcon.Clicked += this.OnPurgeIcon_Clicked;
            this.TagCategoriesList.ItemTapped += this.OnItemTapped;
            // The cast assumes the running Application implements ILumberTrackApp; otherwise the
            // constructor throws InvalidCastException.
            currentApp = (ILumberTrackApp)Application.Current;
            macAddressVal = currentApp.MacAddress;
        }

        void OnIconClicked(object sender, EventArgs e)
        {
            TappedAddItemAsync();
        }

        async void OnSendIcon_Clicked(object sender, EventArgs e)
        {
            var tagCatergoriesList = await WIPTransLocalService.Instance
                                       .GetAllBatchTagCategories();
            // The count comes from the local store, not from the list, so an empty store stops the
            // export even if the list still shows rows.
            if (tagCatergoriesList.Count() == 0)
            {
                MessageBox.Show("No tag categories to export.");
                return;
            }

            // An empty status with update true means that after a full send the stored rows are
            // dropped and the list is refreshed; a single-row send does neither.
            CreateFile("", true);
        }

        protected override async void OnAppearing()
        {
            try
            {
                // Loaded on every appearance, before Refresh, so the destination follows the
                // current setting.
                configuration = await codeMasterActions.IsSendFileConfig();

                Refresh();
                this.ForceLayout();
                // BeginInvokeOnMainThread only queues the callback, so this await finishes once
                // the callback is queued, not after it runs.
                await Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Yield();
                }));
            }
            catch (Exception error)
            {
                // Any failure while loading is logged and shown, and then the page is popped,
                // returning the user to the previous page.
                DebugLogger.Log(LogLevels.Error, $"BatchTagCategories {macAddressVal} - {error}");
                MessageBox.Alert(error.Message);
                await Navigation.PopAsync();
            }
            this.ForceLayout();
        }

        async void OnPurgeIcon_Clicked(object sender, EventArgs e)
        {
            var exportFiles = await WIPTransLocalService.Instance
                                        .GetAllBatchTagCategories();
            if (exportFiles.Count() == 0)
            {
                MessageBox.Show("No tag categories to purge.");
                return;
            }

            // Confirmation is asked only after the store has been found non-empty.
            if (await MessageBox.Show(DELETE_MSG, TITLE_MSG, MessageBoxButtons.YesNo, this))
            {
                await WIPTransLocalService.Instance.DropBackTagCategories();
                this.Refresh();
            }
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                string menu;
                // A disabled list, which follows a Send All from this menu, offers only Delete; an
                // enabled list offers all four actions.
                menu = !TagCategoriesList.IsEnabled ? DELETE_CATEGORIES : SEND_ALL + "," + EDIT_CATEGORIES + "," + DELETE_CATEGORIES + "," + RESEND_ALL;
                // The menu string is split back on commas into the button labels.
                string selection = await MessageBox.Show(this, TITLE_MSG, true, false, menu.Split(','));
                switch (selection)
                {
                    case EDIT_CATEGORIES:
                        await Navigation.PushAsync(
                                new QueryTagCategoriesConfig(((TagCategories)e.Item).ProType, (TagCategories)e.Item));
                        break;
                    case RESEND_ALL:
                        // Only re-enables the list, which brings the full menu back on the next
                        // tap; nothing is sent here.
                        TagCategoriesList.IsEnabled = true;
                        break;
                    case DELETE_CATEGORIES:
                        if (await MessageBox.Show(DELETE_MSG, TITLE_MSG, MessageBoxButtons.YesNo, this))
                        {
                            TagCategories eSBatchTagCategories = (TagCategories)e.Item;
                            // The tapped row is removed by its TagNum, and Refresh then rebuilds
                            // the view model.
                            await WIPTransLocalService.Instance.DeleteFromBatchTagCategories(eSBatchTagCategories.TagNum);
                            Refresh();
                        }
                        break;
                    case SEND_ALL:
                        // Passing "ALL" makes CreateFile ask nothing, and update false keeps the
                        // stored rows and disables the list afterwards.
                        CreateFile("ALL", false);
                        break;
                    default:
                        break;
                }
            }
        }
     
        /// <summary>
        /// Returns null when the list has no source; the Cast is evaluated lazily on each
        /// enumeration and throws InvalidCastException if an element is not a TagCategories.
        /// </summary>
        IEnumerable<TagCategories> GetItemsSourceFromListview()
        {
            var lstItems = TagCategoriesList.ItemsSource;

            if (lstItems == null)
                return null;

            return lstItems.Cast<TagCategories>();
        }

        private string GenerateFileName(bool selectedItem)
        {
            DateTime dateUpdated = System.DateTime.Now;
            string selItem = "_";
            // Resulting shapes: false gives TC_MMddyy_HHmmss.xml and true gives
            // TC_yyyyMMddHHmmss_MMddyy_HHmmss.xml, both from one reading of Now, on a 24-hour
            // clock and with the last two digits of a four-digit year.
            if (selectedItem == true) { selItem = "_"+ dateUpdated.ToString("yyyyMMddHHmmss")+"_"; }
            var fileExt = "TC" + selItem +
                   dateUpdated.Month.ToString().PadLeft(2, '0') +
                   dateUpdated.Day.ToString().PadLeft(2, '0') +
                   dateUpdated.Year.ToString().Substring(2, 2) + "_" +
                   dateUpdated.Hour.ToString().PadLeft(2, '0') +
                   dateUpdated.Minute.ToString().PadLeft(2, '0') +
                   dateUpdated.Second.ToString().PadLeft(2, '0') +
                   ".xml";

            return fileExt;
        }

        protected void CreateExportFile(string strFullName, IEnumerable<TagCategoriesList> arrRowsToSend)
        {
            bool fileSaved = false;

            // ExportXML shows its own error and returns false; the exception thrown below then
            // reaches the catch in CreateFile, so a failure shows two messages.
            if (ExportXML(strFullName, arrRowsToSend))
            {
                fileSaved = true;
                // Same "NO" test as in ExportXML, where local saves report the path just stored in
                // pathStorage.
                if (configuration.ToUpper() == "NO")
                {
                    MessageBox.Show("Export file(s) successfully created in " + pathStorage, false, true);
                }
                else
                {
                    MessageBox.Show("Export file(s) successfully created.", false, true);
                }
            }

            if (!fileSaved)
            {
                throw new Exception("Error sending data.");
            }
        }

        private bool ExportXML(string strFullName, IEnumerable<TagCategoriesList> arrRowsToSend)
        {
            bool result = true;
            StringBuilder sbXML = new StringBuilder();
            var strXMLInitial = "<DTTagCategories xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">";
            try
            {
                // Writes the wrapper element, then the device address nested inside an outer
                // MacAddress element, then one TagCategoriesList block per row; each string.Join
                // called with a single value just returns that value.
                sbXML.Append("<?xml version=\"1.0\"?>" + System.Environment.NewLine);
                sbXML.Append(string.Join(",", strXMLInitial) + "\r\n");
                sbXML.Append(string.Join(",", "<MacAddress>") + "\r\n");
                sbXML.Append(string.Join(",", "  <MacAddress>" + this.macAddressVal + "</MacAddress>") + "\r\n");
                sbXML.Append(string.Join(",", "</MacAddress>") + "\r\n");
                // Each value is XML-escaped, so a character such as & or < keeps the file readable.
                foreach (TagCategoriesList row in arrRowsToSend)
                {
                    sbXML.Append(string.Join(",", "<TagCategoriesList>") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagNum>" + SecurityElement.Escape(row.TagNum) + "</TagNum>") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat1>" + SecurityElement.Escape(row.TagCat1) + "</TagCat1>") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat2>" + SecurityElement.Escape(row.TagCat2) + "</TagCat2> ") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat3>" + SecurityElement.Escape(row.TagCat3) + "</TagCat3> ") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat4>" + SecurityElement.Escape(row.TagCat4) + "</TagCat4> ") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat5>" + SecurityElement.Escape(row.TagCat5) + "</TagCat5> ") + "\r\n");
                    sbXML.Append(string.Join(",", "  <TagCat6>" + SecurityElement.Escape(row.TagCat6) + "</TagCat6> ") + "\r\n");
                    sbXML.Append(string.Join(",", "</TagCategoriesList>") + "\r\n");
                }
                sbXML.Append(string.Join(",", "</DTTagCategories>") + "\r\n");

                // Result blocks the calling thread until the send task finishes; a faulted task
                // throws an AggregateException, which the catch below handles.
                if (configuration.ToUpper() == "NO")
                {
                    pathStorage = dependencyExportFile.SendFileLocal(sbXML, AppAreas.PICKING_TCT, strFullName).Result;
                }
                else
                {
                    pathStorage = dependencyExportFile.SendFileOfflineService(sbXML, AppAreas.PICKING_TCT, strFullName).Result;
                }
            }
            catch (Exception ex)
            {
                // Any error while building or sending makes the method return false after showing
                // the message.
                result = false;
                MessageBox.Show(ex.Message, false, true);
            }

            return result;
        }

        private void Refresh()
        {
            // Each call sets a fresh view model as the binding context.
            this.model = new BatchTagCategoriesViewModel();
            this.BindingContext = this.model;

            var lstItems = this.GetItemsSourceFromListview();

            // Selects the first listed row when there is one, so the next tap on the send icon
            // offers "Send this Tag Categories?" for that row instead of the send-all prompt.
            this.TagCategoriesList.SelectedItem = (lstItems != null) ? lstItems.FirstOrDefault() : null;
            // The footer shows the row count, or 0 when the list has no source.
            statusBar?.UpdateFooter(this.TagCategoriesList.ItemsSource?.Cast<object>()?.Count() ?? 0);
        }

        async void CreateFile(string status, bool update)
        {
            bool selItem = false, lstItem = status == "ALL"; // the menu's Send All asks nothing
            // From the send icon, a selected row leads to the single-row prompt and no selection
            // leads to the send-all prompt; declining either ends the method with nothing sent.
            if (status != "ALL")
            {
                if (TagCategoriesList.SelectedItem != null)
                {
                    selItem = await MessageBox.Show("Send this Tag Categories?", TITLE_MSG, MessageBoxButtons.YesNo, this);
                }
                else
                {
                    lstItem = await MessageBox.Show("Send all Tag Categories?", TITLE_MSG, MessageBoxButtons.YesNo, this);
                }
            }

            if (selItem == true || lstItem == true)
            {
                try
                {
                    // With "NO" the file name goes under DropBox/; otherwise it is the bare name.
                    string fullName = (configuration.ToUpper() == "NO") ? @"DropBox/" : "";
                    fullName = fullName + (selItem == true ? GenerateFileName(true) : GenerateFileName(false));
                    IEnumerable<TagCategoriesList> arrRowsToSend;
                    List<TagCategoriesList> lstRowsToSend = new List<Common.ORM.TagCategoriesList>();
                    // A single-row send copies the selected row into one ORM record and exports it
                    // without touching the stored status or dropping any rows.
                    if (selItem == true)
                    {
                        var item = (TagCategories)TagCategoriesList.SelectedItem;
                        TagCategoriesList objlst = new Common.ORM.TagCategoriesList();
                        objlst.TagNum = item.TagNum;
                        objlst.TagCat1 = item.TagCat1;
                        objlst.TagCat2 = item.TagCat2;
                        objlst.TagCat3 = item.TagCat3;
                        objlst.TagCat4 = item.TagCat4;
                        objlst.TagCat5 = item.TagCat5;
                        objlst.TagCat6 = item.TagCat6;                                              
                        lstRowsToSend.Add(objlst);
                        arrRowsToSend = lstRowsToSend.ToArray();
                        this.CreateExportFile(fullName, arrRowsToSend);
                    }
                    else
                    {
                        // An all-row send takes its rows from the list's current source, not from
                        // the store.
                        var items = GetItemsSourceFromListview();
                        if (items == null || items.Count() == 0)
                        {
                            MessageBox.Show("No tag categories to export.");
                            return;
                        }
                        foreach (TagCategories item in items)
                        {
                            TagCategoriesList objlst = new Common.ORM.TagCategoriesList();
                            objlst.TagNum = item.TagNum;
                            objlst.TagCat1 = item.TagCat1;
                            objlst.TagCat2 = item.TagCat2;
                            objlst.TagCat3 = item.TagCat3;
                            objlst.TagCat4 = item.TagCat4;
                            objlst.TagCat5 = item.TagCat5;
                            objlst.TagCat6 = item.TagCat6;
                            lstRowsToSend.Add(objlst);
                        }
                        arrRowsToSend = lstRowsToSend.ToArray();
                        // Marks the stored rows with the given status ("ALL" from the menu, empty
                        // from the icon); if no rows are updated, nothing is exported even when
                        // the list had rows.
                        var numUpd = await WIPTransLocalService.Instance
                                    .UpdateBatchTagCategoriesStatus(status);
                        if (numUpd > 0)
                        {
                            // The export runs after the status update, so a failed export still
                            // leaves the status change in place.
                            this.CreateExportFile(fullName, arrRowsToSend);
                            if (update == true)
                            {
                                // The icon path drops the stored rows and refreshes; the menu path
                                // keeps them and disables the list, which limits the tap menu to
                                // Delete.
                                await WIPTransLocalService.Instance.DropBackTagCategories();
                                Refresh();
                            }
                            else
                            {
                                TagCategoriesList.IsEnabled = false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("No tag categories to export.");
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches the exception thrown by CreateExportFile and any store error, so the
                    // page stays open.
                    MessageBox.Alert(ex.Message);
                }
            }
        }

        protected override HHStatusBarContentPageViewModel GetControlTemplate()
        {
            // Kept in the field so that Refresh can update its footer count.
            statusBar = new CounterStatusBar();
            return statusBar;
        }
    }
}
