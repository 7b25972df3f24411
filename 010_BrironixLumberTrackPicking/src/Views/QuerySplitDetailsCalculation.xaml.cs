/*
 * Runs a handheld screen where the user picks one detail line of a tag and scans barcodes against
 * it, so that the detail is split into new tag details. The constructor reads the barcode
 * delimiter and the splitting flag from the app session, binds the shared QueryTagEditViewModel
 * and wires the list and entry events. Selecting or tapping a detail sets the model's
 * CurrentDetail, which Entry_Completed reads later, and both paths refuse a detail whose Scanned
 * count is above 1. Entry_Completed checks the scanned text against the barcode master and stores
 * it on the model with a trailing delimiter. When the scan reaches the detail's piece count, it
 * submits SplitCount split requests and then closes the window.
 */
using Brironix.LumberTrack.Common.Utility;
using Brironix.LumberTrack.Picking.Exceptions;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.Miscellaneous.ExportLabelToPrinter;
using Brironix.LumberTrack.Picking.Model.JSON.Miscellaneous.UpdateExportLabelFlag;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;
using Brironix.LumberTrack.Common.GlobalException;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utility;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuerySplitDetailsCalculation : HHStatusBarContentPage
    {
        /// <summary>
        /// Bound to the page; holds the current detail, the barcode and the split sequence state
        /// that every handler reads and writes.
        /// </summary>
        private QueryTagEditViewModel mainModel = null;
        /// <summary>
        /// Taken from mainModel at construction; only its ReturnedDatasets is read, after the split
        /// loop, to decide whether to close.
        /// </summary>
        private GetTagSplitWithDetailsViewModel tagSplitWithDetailsModel = null;
        /// <summary>
        /// Appended to scanned text that lacks it; falls back to "%" when the session value is null
        /// or empty.
        /// </summary>
        private string barCodeDelimiter = string.Empty;
        private bool isBarcodeSplitting = false;
        /// <summary>
        /// Detail that the last tap or scan acted on; Entry_Completed reloads it from
        /// mainModel.CurrentDetail before using it.
        /// </summary>
        private TagDetail selectedDetail = null;
        private Session session;

        public QuerySplitDetailsCalculation(QueryTagEditViewModel mainModel)
        {
            InitializeComponent();
            App app = (App) Application.Current;
            session = (Session) app.Session;
            barCodeDelimiter = session.BarcodeDelimiter;
            isBarcodeSplitting = session.IsBarcodeSplitting;
            
            if (string.IsNullOrEmpty(barCodeDelimiter))
            {
                barCodeDelimiter = "%";
            }
            
            this.mainModel = mainModel;
            // The scan entries section is shown only when the session enables barcode splitting,
            // and the same flag decides the initial focus below.
            this.mainModel.IsVisibleScanEntriesSection = isBarcodeSplitting;
            tagSplitWithDetailsModel = this.mainModel.TagSplitWithDetailsModel;
            BindingContext = this.mainModel;
            
            // select the first item of the source
            TagDetailsList.SelectedItem = this.mainModel.Details.FirstOrDefault();
            // The handlers are attached after the first item is selected, so that initial
            // selection raises no ItemSelected here and does not set CurrentDetail.
            TagDetailsList.ItemSelected += TagDetailsList_ItemSelected;
            // All three scan entries share one Completed handler, which reads only scanValue1's
            // text.
            scanValue1.Entry.Completed += Entry_Completed;
            scanValue2.Entry.Completed += Entry_Completed;
            scanValue3.Entry.Completed += Entry_Completed;
            TagDetailsList.ItemTapped += TagDetailsList_ItemTapped;
            // Makes the same assignment as TagDetailsList_ItemSelected, so each selection sets
            // CurrentDetail twice.
            TagDetailsList.ItemSelected += TagDetailsList_ItemSelected1;
            saveIcon.Clicked += SaveIcon_Clicked;

            if (isBarcodeSplitting)
            {
                scanValue1.Entry.Focus();
            }
            
            
        }
        
        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            // Close runs inside the error handler, which is given this page.
            await ErrorHandler.WrapWithExceptionHandlerAsync(Close, this);
            
        }

        private void TagDetailsList_ItemSelected1(object sender, SelectedItemChangedEventArgs e)
        {
            mainModel.CurrentDetail = (TagDetail)e.SelectedItem;
        }

       
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (mainModel != null)
            {
                // Reapplies mainModel as the binding context each time the page appears, such as
                // when returning from another page.
                BindingContext = mainModel;
            }
        }

        private async void TagDetailsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await ErrorHandler.WrapWithExceptionHandlerAsync(async () =>
            {
                selectedDetail = (TagDetail) e.Item;
                // A detail with Scanned above 1 counts as traversed: a message is shown and the
                // detail does not become current. For example, Scanned 2 is refused and Scanned 1
                // is accepted.
                if (selectedDetail.Scanned > 1)
                {
                    mainModel.ShowMessageLabel = true;
                    mainModel.MessageContent = "Detail group traversed";
                    await GetHHResponse(HHRespCases.Traversed);
                    return;
                }

                mainModel.ShowMessageLabel = false;
                mainModel.CurrentDetail = selectedDetail;

                // Totals are recomputed only after a tap has made a detail current.
                GetTotal();
            }, this);
        }

        private async void Entry_Completed(object sender, EventArgs e)
        {
            try
            {
                // Read from the model rather than the list, so it reflects the last selection or
                // tap.
                this.selectedDetail = this.mainModel.CurrentDetail;
                if (this.selectedDetail != null)
                {
                    if (this.selectedDetail.Scanned > 1)
                    {
                        this.mainModel.ShowMessageLabel = true;
                        this.mainModel.MessageContent = "Detail group traversed";

                        await GetHHResponse(HHRespCases.Traversed);

                        return;
                    }
                }

                // Only scanValue1 is checked; null or empty text gives NoBarcodeDataCollected and
                // stops before any lookup.
                if (this.scanValue1.Entry.Text == null || this.scanValue1.Entry.Text == string.Empty
                    || this.scanValue1.Entry.Text.ToArray().Length <= 0)
                {
                    await GetHHResponse(HHRespCases.NoBarcodeDataCollected);
                    return;
                }

                // Check barcode master contain record
                QueryBarcodeMast queryBarcodeMast = new QueryBarcodeMast(source: this.scanValue1.Entry.Text);
                // Summit runs the barcode master lookup, and its outcome is read from Error and
                // ReturnedDatasets below.
                await queryBarcodeMast.Summit();

                // An ID is generated only when the model has none, as 32 hex digits without
                // hyphens, and this happens before the lookup error is checked.
                if (string.IsNullOrEmpty(value: mainModel.BarcodeMastID))
                {
                    mainModel.BarcodeMastID = Guid.NewGuid().ToString(format: "N");
                }

                // Non-blank error text is logged with the tag and barcode, shown to the user, and
                // ends the handler.
                if (!string.IsNullOrWhiteSpace(value: queryBarcodeMast.Error))
                {
                    LogUtility.Save(msg: "Unable to save barcode: " + this.scanValue1.Entry.Text + " for TagNum: " +
                                         this.mainModel.Tag + " with error: " + queryBarcodeMast.Error,
                        subject: "Barcode Error");

                    mainModel.ShowMessageLabel = true;
                    mainModel.MessageContent =
                        string.Format(
                            format: "There is an error occurred when manipulate barcode, error message : {0}",
                            arg0: queryBarcodeMast.Error);

                    await GetHHResponse(HHRespCases.ErrorBarCode);

                    return;
                }

                mainModel.ShowMessageLabel = false;

                if (queryBarcodeMast.ReturnedDatasets != null)
                {
                    // Any returned barcode master record rejects the scan; the three branches
                    // below differ only in their message and log text.
                    if (queryBarcodeMast.ReturnedDatasets.BarCodeMasts.Count > 0)
                    {
                        // Checked first when records exist. For example, with Pieces 5 and Scanned
                        // 4, the scan is reported as "All pieces have been scanned".
                        if (this.selectedDetail.Scanned + 1 == this.selectedDetail.Pieces)
                        {
                            LogUtility.Save(msg: "TagNum:" + mainModel.Tag + " Barcode: " + this.scanValue1.Entry.Text +
                                                 " were not scanned. All pieces were scanned.",
                                subject: "Barcode already scanned");

                            mainModel.ShowMessageLabel = true;
                            mainModel.MessageContent = "All pieces have been scanned";

                            await GetHHResponse(HHRespCases.UsedBarCode);

                            return;
                        }

                        // The first record flagged BarcodeExist 1 supplies the ID written to the
                        // log; without one, the log says None.
                        var returnedRecord = queryBarcodeMast.ReturnedDatasets.BarCodeMasts
                            .Where(model => model.BarcodeExist == 1)
                            .FirstOrDefault();

                        if (returnedRecord != null)
                        {
                            LogUtility.Save(msg: "TagNum:" + mainModel.Tag + " Barcode: " + this.scanValue1.Entry.Text +
                                                 " were not scanned with Original BarcodeMastID: " +
                                                 mainModel.BarcodeMastID + " and new scanned BarcodeMastID: " +
                                                 returnedRecord.BarCodeMastID, subject: "Barcode already scanned");

                            mainModel.ShowMessageLabel = true;
                            mainModel.MessageContent = "The Barcode you scanned was already used";

                            await GetHHResponse(HHRespCases.UsedBarCode);

                            return;
                        }

                        LogUtility.Save(msg: "TagNum:" + mainModel.Tag + " Barcode: " + this.scanValue1.Entry.Text +
                                             " were not scanned with Original BarcodeMastID: " +
                                             mainModel.BarcodeMastID + " and new scanned BarcodeMastID: None",
                            subject: "Barcode already scanned");

                        mainModel.ShowMessageLabel = true;
                        mainModel.MessageContent = "The Barcode you scanned was already used";

                        await GetHHResponse(HHRespCases.UsedBarCode);

                        return;
                    }
                }

                // Text containing the delimiter anywhere is kept as is; otherwise the delimiter is
                // appended, so "ABC123" with "%" becomes "ABC123%".
                if (this.scanValue1.Entry.Text.IndexOf(value: this.barCodeDelimiter) > -1)
                {
                    mainModel.BarCode = this.scanValue1.Entry.Text;
                }
                else
                {
                    mainModel.BarCode = this.scanValue1.Entry.Text + this.barCodeDelimiter;
                }

                mainModel.ShowMessageLabel = false;
                mainModel.MessageContent = "";

                if (TagDetailsList.SelectedItem != null)
                {
                    // Unless this scan reaches the piece count, the entry is cleared for the next
                    // scan and no Success response is given. For example, Pieces 5 and Scanned 2
                    // give 3, which is not 5.
                    if (selectedDetail.Scanned + 1 != selectedDetail.Pieces)
                    {
                        scanValue1.Entry.Text = null;

                        return;
                    }

                    // A null or blank LengthRange falls back to the detail's range before
                    // splitting.
                    if (this.mainModel.LengthRange == null || this.mainModel.LengthRange.Trim() == string.Empty)
                    {
                        this.mainModel.LengthRange = this.mainModel.DetailLengthRange;
                    }

                    // Update barcode spliting data
                    mainModel.Splitting = true;
                    // TotalDetail becomes the Details element found by IndexOf for the selected
                    // detail.
                    mainModel.TotalDetail =
                        this.mainModel.Details[index: this.mainModel.Details.IndexOf(selectedDetail)];

                    // The base is captured before the loop so each request gets its own sequence:
                    // a start of 4 with SplitCount "3" gives 5, 6 and 7.
                    int startSeqScannedCalc = this.mainModel.SequenceScanned;

                    // SplitCount is parsed on every pass; non-numeric text throws FormatException,
                    // which the outer catch turns into a generic error, and "0" sends no requests.
                    for (int i = 1; i <= int.Parse(s: this.mainModel.SplitCount); i++)
                    {
                        // NewTagDetail prepares the model for the next request, and Summit then
                        // submits it.
                        this.mainModel.NewTagDetail();
                        this.mainModel.SequenceScanned = startSeqScannedCalc + i;
                        try
                        {
                            await this.mainModel.TagSplitWithDetailsModel.Summit();
                        }
                        catch (TagSplitDetailsException detailsException)
                        {
                            // A TagSplitDetailsException stops the loop, so later requests are not
                            // sent, and Splitting is reset.
                            await GetHHResponse(HHRespCases.RespGenericError, detailsException);

                            this.mainModel.Splitting = false;
                            return;
                        }
                    }

                    // Success is judged by the captured model's ReturnedDatasets after the last
                    // request; null gives a generic error and the window stays open.
                    if (tagSplitWithDetailsModel.ReturnedDatasets != null)
                    {
                        this.mainModel.Close(window: this);
                        this.mainModel.Splitting = false;
                    }
                    else
                    {
                        mainModel.Splitting = false;
                        await GetHHResponse(HHRespCases.RespGenericError);
                        return;
                    }
                }


                // Reached when the list has no selected item, or after a successful split and
                // close.
                await GetHHResponse(HHRespCases.Success);
            }
            catch (Exception exception)
            {
                // Any other exception in the handler, including one from the lookup or from
                // parsing, becomes a generic error response.
                await GetHHResponse(HHRespCases.RespGenericError, exception);
            }
        }

        private void GetTotal()
        {
            // A new GridSplittingTotals is built on each call and given the whole model to compute
            // from.
            var gridTotal = new GridSplittingTotals();
            gridTotal.GetTotal(mainModel);
        }

        private void TagDetailsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            mainModel.CurrentDetail = (TagDetail)e.SelectedItem;
        }
    }
}
