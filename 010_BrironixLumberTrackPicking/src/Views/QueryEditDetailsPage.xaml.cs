/*
 * Shows the detail rows of the tag being edited in a modal page, checks the row the user taps, and
 * sends the edited detail to the server. The constructor builds a detail view model from the
 * parent edit model's tag details, and OnAppearing rebuilds it from copied rows each time the page
 * shows. A row tap stores the chosen Detail in detailItem, fills the labels, and closes the page
 * once the required values are present. The add button posts the editor values for location tags,
 * raises DetailsSaved unless the server rejects them, and closes the page. Both handlers first
 * pass ValidateConnectivity and stop at once when it reports a timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryEditDetailsPage : HHStatusBarContentPage
    {
        /// <summary>
        /// Raised with true after a save is accepted, recorded through the cache, or skipped
        /// because the tag is not a location tag; it is not raised when the server rejects the
        /// update.
        /// </summary>
        public event EventHandler<bool> DetailsSaved;
        QueryEditDetailsPageViewModel editDetailModel;
        QueryTagEditViewModel mainModel;
        /// <summary>
        /// Row chosen by the last tap, or null; AddIcon_Clicked reads it to refill the editor after
        /// a rejected save.
        /// </summary>
        Detail detailItem;
        /// <summary>
        /// Tag type code from the parent model, such as HWVOLUME, SAWLOG or STICKER, which picks
        /// the labels, the validation and the request layout.
        /// </summary>
        string TagType;

        bool EnabledTagType;    //To enable/disable Tag Type in edit page
        Session session;

        public QueryEditDetailsPage(QueryTagEditViewModel editPageModel, bool enabledTagType)
        {
            this.InitializeComponent();
            var app = (App)Application.Current;
            // The session gives the server address, the industry code used in STICKER validation
            // and the lock ID sent with updates.
            session = (Session)app.Session;

            this.mainModel = editPageModel;
            EnabledTagType = enabledTagType;
            // Tags may be null, so the view model is passed a null detail list when the root tag
            // has none.
            editDetailModel = new QueryEditDetailsPageViewModel(editPageModel.RootEditTag.Tags?.Detail, editPageModel.TagType, mainModel, EnabledTagType);

            TagType = editPageModel.TagType;
            // For HWVOLUME tags the unit field shows volume instead of the default unit.
            if (TagType == "HWVOLUME")
            {
                editDetailModel.UnitField = "Vol";
            }
            BindingContext = editDetailModel;
            Title = "Edit Tag Detail";
            this.TagDetailsList.ItemTapped += TagDetailsList_ItemTapped;

            this.addIcon.Clicked += AddIcon_Clicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            List<Detail> detailEdit = new List<Detail>();
            // Each row is copied field by field into a new Detail, so edits bound to the rebuilt
            // list do not change the objects held by the previous view model.
            foreach (Detail DetItem in editDetailModel.TagsDetailList)
            {
                detailEdit.Add(new Detail()
                {
                    tagNum = DetItem.tagNum,
                    product = DetItem.product,
                    pcsWidth = DetItem.pcsWidth,
                    pcsLength = DetItem.pcsLength,
                    decLength = DetItem.decLength,
                    pcsSize = DetItem.pcsSize,
                    grade = DetItem.grade,
                    volume = DetItem.volume,
                    pieces = DetItem.pieces,
                    weightQuantity = DetItem.weightQuantity,
                    weightUnit = DetItem.weightUnit,
                    FinalQty = DetItem.FinalQty,
                    WidthQty = DetItem.WidthQty,
                    Attribute = DetItem.Attribute
                });

            };
            // Replaces the view model on every appearance, keeping the type value and the parent
            // model of the old one.
            editDetailModel = new QueryEditDetailsPageViewModel(detailEdit, editDetailModel.TypeVal, mainModel, EnabledTagType);


            TagDetailsList.ItemsSource = editDetailModel.TagsDetailList;
            this.BindingContext = editDetailModel;
        }

        async void TagDetailsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Cleared first so a tap that fails the connectivity check or validation leaves no row
            // for a later restore.
            detailItem = null;
            if (!await ValidateConnectivity())
                return;
            string HWVolUnitMsg = "";
            string HWVolQtyMsg = "";

            if (TagType == "HWVOLUME")
            {
                HWVolUnitMsg = " and Volume UoM";
                HWVolQtyMsg = "Volume";
            }
            LogManager.Log("TagDetailsList_ItemTapped : Started");
            detailItem = editDetailModel.TagsDetailList[e.ItemIndex];
            lengthLabelAttr.Text = "Length";
            piecesLabelAttr.Text = "QTY";
            lengthLabel.Text = detailItem.decLength;

            // A weight unit of FT in any letter case is shown as Ft, and other units are shown
            // unchanged.
            if (String.Equals(detailItem.weightUnit, "FT", StringComparison.InvariantCultureIgnoreCase))
                gradeLabel.Text = "Ft";
            else
                gradeLabel.Text = detailItem.weightUnit;

            piecesLabel.Text = detailItem.FinalQty.ToString();
            widthLabel.Text = detailItem.WidthQty?.ToString();

            // The volume labels are filled only when the width quantity is present and not MIX.
            if (!string.IsNullOrWhiteSpace(detailItem.WidthQty) && detailItem.WidthQty != "MIX")
            {
                lengthLabelVol.Text = "Volume";
                piecesLabelVol.Text = "QTYVolume";
                gradeLabelVol.Text = detailItem.grade;
            }


            string PcUnitMsg = "";
            string PcQtyMsg = "";

            //For Saw log do not show these messages
            if (TagType != "SAWLOG")
            {
                PcUnitMsg = "Pcs UoM can not be undefined,";
                PcQtyMsg = "Pcs Qty could not be undefined,";
            }

            //Thick Field should not be empty for Sticker for RC
            Boolean FlgValidateOk = true;

            // Only STICKER tags of the RC industry also need a width; every other case checks
            // length, unit and quantity only.
            if (TagType == "STICKER")
            {
                if (session.Industry == "RC")
                {
                    if (string.IsNullOrWhiteSpace(lengthLabel.Text) ||
                        string.IsNullOrWhiteSpace(gradeLabel.Text) ||
                        string.IsNullOrWhiteSpace(piecesLabel.Text) ||
                        string.IsNullOrWhiteSpace(widthLabel.Text))
                        FlgValidateOk = false;

                }
                else  //Validation for other ERP
                {
                    if (string.IsNullOrWhiteSpace(lengthLabel.Text) ||
                        string.IsNullOrWhiteSpace(gradeLabel.Text) ||
                        string.IsNullOrWhiteSpace(piecesLabel.Text))
                        FlgValidateOk = false;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(lengthLabel.Text) ||
                    string.IsNullOrWhiteSpace(gradeLabel.Text) ||
                    string.IsNullOrWhiteSpace(piecesLabel.Text))
                    FlgValidateOk = false;
            }

            if (FlgValidateOk == false)
            {
                // The Pcs UoM and Pcs Qty lines are empty for SAWLOG tags, and the volume text
                // appears only for HWVOLUME.
                await DisplayAlert("Invalid Data", "Pcs\nLength Undefined,\nWidth Undefined,\nThickness Undefined,\n" + PcUnitMsg + "\n" + PcQtyMsg + "\nGrade Undefined" + HWVolUnitMsg + "\n" + HWVolQtyMsg + " can not be \"undefined\"", "OK");
                return;
            }

            // Closes the page only after the tapped row passes validation.
            if (this.Navigation.NavigationStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
            LogManager.Log("TagDetailsList_ItemTapped : Ended");
        }

        async void AddIcon_Clicked(object sender, EventArgs e)
        {
            if (!await ValidateConnectivity())
                return;
            // Stays non-empty unless the server answers OK, so the final log line shows when the
            // detail went only to the offline cache.
            string cacheMessage = "Offline: Unable to record Detail offline:";

            if (mainModel != null)
                LogManager.Log("QueryEditDetailsPage Called", "isLocationTag:" + mainModel.isLocationTag.ToString(), "SerialNbr:" + mainModel.SerialNbr ?? "");

            // Only location tags with a serial number are sent; for any other tag the handler
            // skips straight to raising DetailsSaved.
            if (mainModel != null && mainModel.isLocationTag && mainModel.SerialNbr != null)
            {
                string updateDetMessage = String.Empty;
                // Fixed positions: 0 is empty, 1 is the lock ID of the first transaction in
                // progress, 2 the serial number, then length, width, thick, grade, final pieces,
                // final unit and width quantity at 3 to 9, followed by the weight and attribute
                // values; calling Trim throws if any of the trimmed fields is null.
                String[] entryData = { "", session.TransInProgessQuery.Trans[0].lockID, mainModel.SerialNbr, editDetailModel.TagLength.Trim(),
                                        editDetailModel.TagWidth.Trim(), editDetailModel.TagThick.Trim(),
                                        editDetailModel.TagGrade.Trim(), editDetailModel.Tagfinalpcs.Trim(),
                                        editDetailModel.Tagfinalunit.Trim(), editDetailModel.TagWidthQty.Trim(), editDetailModel.Tagfinalwghtunit,
                                        editDetailModel.TagWghtQty,editDetailModel.TagWghtUnit,
                                        editDetailModel.TagAttribute };
                // HWVOLUME tags send thick, final pieces and final unit as entered, replacing the
                // trimmed copies at positions 5, 7 and 8.
                if (TagType == "HWVOLUME")
                {
                    entryData[5] = editDetailModel.TagThick;
                    entryData[7] = editDetailModel.Tagfinalpcs;
                    entryData[8] = editDetailModel.Tagfinalunit;
                    updateDetMessage = "Updated Tag and Volume Detail";
                }
                else
                {
                    updateDetMessage = "Updated Tag Detail";
                }



                var ConnectivityStatus = await DataService.SendOfflineData(new Uri(session.ServerIP + "/api/PickWaveFG/UpdateTagDetLock"), entryData);
                LogManager.Log("Update Message : ", updateDetMessage, "ConnectivityStatus : ", ConnectivityStatus);
                if (ConnectivityStatus == ResponseStatus.OK)
                {
                    cacheMessage = String.Empty;
                    if (TagType == "SAWLOG")
                        await DisplayAlert("Info", "Saw's Detail is saved", "OK");
                }
                else if (ConnectivityStatus == ResponseStatus.Timeout)
                {
                    await DisplayAlert("Connectivity Issue", "NO NETWORK CONNECTIVITY, recorded through cache", "OK");
                }
                else
                {
                    await DisplayAlert("Error", "Unable to save, please try again", "OK");
                    // After a rejected save the editor fields are refilled from the last tapped
                    // row, if any, and the page stays open without raising DetailsSaved.
                    if (detailItem != null)
                    {
                        editDetailModel.TagLength = detailItem.decLength;
                        editDetailModel.TagWidth = detailItem.grade;
                        editDetailModel.TagThick = detailItem.pieces.ToString();
                        editDetailModel.TagGrade = detailItem.WidthQty;
                        editDetailModel.Tagfinalpcs = detailItem.FinalQty.ToString();
                        editDetailModel.Tagfinalunit = detailItem.TotalPcs.ToString();
                    }
                    return;
                }
            }
            DetailsSaved(this, true);

            LogManager.Log("AddIcon_Clicked (Info):", cacheMessage);
            // Any record left in the offline cache, even from earlier saves, raises a device
            // notification that some data is not yet synced.
            if (App.cacheDB.RecordCount() > 0)
                DependencyService.Get<INotify>().Notify(" Some data recorded offline not synced with server due to no network", "LumberTrackPicking");

            if (this.Navigation.NavigationStack.Count > 0)
                await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Runs the network check on a worker thread and shows the alert through the main thread;
        /// only a Timeout result returns false, and any other status counts as connected.
        /// </summary>
        async Task<bool> ValidateConnectivity()
        {
            return await Task.Run(async () =>
            {
                var status = await DataService.CheckNetConnectivity();
                if (status == ResponseStatus.Timeout)
                {
                    await Device.InvokeOnMainThreadAsync(() => DisplayAlert("Connectivity Issue", "NO NETWORK CONNECTIVITY", "OK"));
                    return false;
                }
                return true;
            });
        }
    }
}
