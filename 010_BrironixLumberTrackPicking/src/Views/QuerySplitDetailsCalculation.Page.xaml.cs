/*
 * Lets the user adjust the split quantities of a tag's detail rows, working directly on a shared
 * QueryTagEditViewModel. Barcode scans from three entry fields are split by the session delimiter
 * into width, length and grade. Each detail matching those three values has its updated quantity
 * raised by one, capped at its original quantity, and then totals are recomputed. Tapping a row
 * asks for confirmation, copies that detail into the view model's edit fields and pushes an edit
 * page. Save only pops the page, because changes already live in the shared view model.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuerySplitDetailsCalculation : HHStatusBarContentPage
    {
        private QueryTagEditViewModel mainModel;
        private GetTagSplitWithDetailsViewModel tagSplitWithDetailsModel;
        /// <summary>
        /// Falls back to "%" when the session delimiter is null or empty.
        /// </summary>
        private string barCodeDelimiter;
        private TagDetail selectedDetail;

        public QuerySplitDetailsCalculation(QueryTagEditViewModel mainModel)
        {
            InitializeComponent();
            var session = (Model.Session)((App)Application.Current).Session;
            barCodeDelimiter = string.IsNullOrEmpty(session.BarcodeDelimiter) ? "%" : session.BarcodeDelimiter;
            this.mainModel = mainModel;
            // The scan entries are shown only when the session has barcode splitting enabled.
            mainModel.IsVisibleScanEntriesSection = session.IsBarcodeSplitting;
            tagSplitWithDetailsModel = mainModel.TagSplitWithDetailsModel;
            BindingContext = mainModel;
            saveIcon.Clicked += OnSaveTapped;
            TagDetailsList.ItemTapped += OnTagDetailsList_RowTapped;
            // All three entries share one handler, which reads the text of whichever entry fired.
            scanValue1.Completed += OnSplitIconTapped;
            scanValue2.Completed += OnSplitIconTapped;
            scanValue3.Completed += OnSplitIconTapped;
        }

        private void GetTotal() => mainModel.GetTotal();

        private async void OnSplitIconTapped(object sender, EventArgs e)
        {
            if (sender is Entry scanValue)
            {
                await MessageBox.Show("Scanned Value:" + scanValue.Text, false, true);

                // Every character of the delimiter acts as its own separator, so with "%" the scan
                // "4%10%A" gives ["4","10","A"]. Any other part count is ignored once the value
                // has been shown.
                string[] items = scanValue.Text.Split(barCodeDelimiter.ToCharArray());

                if (items.Length == 3)
                {
                    mainModel.WidthScanValue = items[0];
                    mainModel.LengthScanValue = items[1];
                    mainModel.GradeScanValue = items[2];

                    try
                    {

                        // Every matching row is incremented, not just the first one, unless a cap
                        // is hit.
                        foreach (TagDetail tagDetail in mainModel.Details)
                        {

                            if (tagDetail.pcsSize == mainModel.WidthScanValue &&
                                tagDetail.pcsLength == mainModel.LengthScanValue &&
                                tagDetail.grade == mainModel.GradeScanValue)
                            {
                                // Convert.ToInt16 throws on non-numeric or out-of-range text, and
                                // the catch below shows that as an alert. Example: origQty "5" and
                                // updateQty "5" give 6 > 5, so the user is alerted and the row is
                                // left unchanged.
                                int origValue = Convert.ToInt16(tagDetail.origQty);
                                int updateValue = Convert.ToInt16(tagDetail.updateQty) + 1;

                                if (updateValue > origValue)
                                {
                                    await MessageBox.Alert("Split quantity cannot be more than " + origValue, false, false, false, false);

                                    // Leaves the whole loop, so later rows are skipped, but the
                                    // scan fields are still cleared and totals recomputed.
                                    break;
                                }
                                
                                // Selects the row
                                TagDetailsList.SelectedItem = tagDetail;

                                tagDetail.updateQty = updateValue.ToString();

                                mainModel.SplitValue = tagDetail.updateQty;
                            }

                        }

                        mainModel.WidthScanValue = string.Empty;
                        mainModel.LengthScanValue = string.Empty;
                        mainModel.GradeScanValue = string.Empty;

                        GetTotal();

                    }
                    catch (Exception ex)
                    {
                        await MessageBox.Alert(ex.Message, false, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is written here because edits were already applied to the shared view model.
        /// </summary>
        private async void OnSaveTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);
        }

        private async void OnTagDetailsList_RowTapped(object sender, ItemTappedEventArgs e)
        {
            // Marks the page busy through the dialog and navigation, and is cleared at the end on
            // every path that reaches it.
            IsProcessing = true;

            selectedDetail = (TagDetail)e.Item;
            mainModel.CurrentDetail = (TagDetail)e.Item;

            // The row's position is passed to the edit page so it can address that same detail.
            int selectedDetailIndex = mainModel.Details.IndexOf(selectedDetail);

            var result = await MessageBox.Show(
                             "Do you want to edit the selected detail? ",
                             "Edit Detail",
                             MessageBoxButtons.YesNo,
                             this);

            if (result)
            {
                try
                {
                    // HWLUMBER tags take width and max from the raw pcsSize and origQty; other
                    // types use WidthValue and MaxValue.
                    if (mainModel.TagType == "HWLUMBER")
                    {
                        mainModel.Width = selectedDetail.pcsSize;
                        mainModel.Max = selectedDetail.origQty;
                    }
                    else
                    {
                        mainModel.Width = selectedDetail.WidthValue;
                        mainModel.Max = selectedDetail.MaxValue;
                    }
                  
                    mainModel.Length = selectedDetail.pcsLength;
                    mainModel.Grade = selectedDetail.grade;
                    mainModel.Count = selectedDetail.updateQty;

                    await Navigation.PushAsync(new QuerySplitEditTagDetail(TagDetailEditSave.TagDetailOption.Edit, mainModel,
                        tagSplitWithDetailsModel, selectedDetailIndex));

                    // Runs as soon as the push completes, recomputing the total and copying
                    // WrkCount into the split value.
                    mainModel.GetTotal();
                    mainModel.SplitValue = mainModel.WrkCount;
                }
                catch (AggregateException hhae)
                {
                    // Only an AggregateException holding a PickingRemoteException resets the app;
                    // other AggregateExceptions are caught with no action.
                    if (hhae.InnerExceptions.Where(w => w is PickingRemoteException).Any()) ((ILumberTrackApp)Application.Current).Reset();
                }
            }

            IsProcessing = false;
        }

    }
}
