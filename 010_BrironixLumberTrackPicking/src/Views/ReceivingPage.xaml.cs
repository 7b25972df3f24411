/*
 * Lists the receipt headers held by a ReceivingViewModel and opens one of them in three ways: the
 * user scans or types a receipt number, taps a list item, or narrows the list through an advanced
 * filter dialog. A typed or scanned number goes through ValidateScannedValue. That method checks
 * the input, blocks overlapping runs with a flag, checks connectivity, searches the model, and
 * navigates only when exactly one receipt that is not completed matches. When the page reappears
 * and the model's selected index is positive, that header record is rebuilt and the list selection
 * is reset.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.UserExceptionManager;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceivingPage : HHStatusBarContentPage
    {
        private ReceivingViewModel receiptModel;
        private ReceiptHeader selectedReceiving;
        private Session session;
        private App app;
        private IEnumerable<ReceiptHeader> receiptOrders;
        /// <summary>
        /// Set while a scan is being handled and cleared on each exit after that point, either by
        /// the connectivity failure branch or by the finally block.
        /// </summary>
        private bool isHandlingScannedValue = false;
        private ReceivingAdvancedSearchViewModel filterModel;
        
        public ReceivingPage(ReceivingViewModel model)
        {
            InitializeComponent();
            Title = "Receiving";
            receiptModel = model;
            BindingContext = receiptModel;

            this.app = (App)App.Current;
            this.session = (Session)this.app.Session;
            // The entry's Completed event and the search button share one handler, so pressing
            // enter and tapping search run the same lookup.
            ReceiptOrdNumValue.Completed += OnScannedValue;
            ReceiptOrdNumValue.Entry.Focus();
            searchButton.Clicked += OnScannedValue;
            receivingList.ItemTapped += ReceivingList_OnItemTapped;
            receivingList.SelectedItem = receiptModel.Receipts?.FirstOrDefault();
            receiptOrders = model.Receipts;

            // Created once and reused on every filter click, so its values carry over from one
            // click to the next.
            filterModel = new ReceivingAdvancedSearchViewModel();
            filterIcon.Clicked += OnFilterIcon_Clicked;
        }

        internal string SeachRcvNumber { get; set; }

        internal string SearchLoc { get; set; }

        internal string SearchBrach { get; set; }

        internal string SearchStatus { get; set; }
        internal string SearchPurNum { get; set; }

        /// <summary>
        /// Handler of the search button click event and/or the scan operation of entering a receiving transaction.
        /// </summary>
        private async void OnScannedValue(object sender, EventArgs e)
        {
            await ValidateScannedValue();
        }

        /// <summary>
        /// Checks run in a fixed order: blank input, then number format, then the busy flag. For
        /// example, "  " gives PleaseEnterRcvOrder and "12A" gives WrongRcvOrderFormat.
        /// </summary>
        private async Task ValidateScannedValue()
        {
            var rcvNumber = ReceiptOrdNumValue.Entry.Text;
            if (string.IsNullOrWhiteSpace(rcvNumber))
            {
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["PleaseEnterRcvOrder"];
                return;
            }

            int receiptNumber;
            var converted = int.TryParse(rcvNumber, out receiptNumber);
            if (!converted)
            {
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["WrongRcvOrderFormat"];
                return;
            }
            // Because this check comes after parsing, a badly formed entry still reports its
            // format error while an earlier scan is running.
            if (isHandlingScannedValue)
            {
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["ProcessingScannedValueErrorMes"];
                return;
            }

            isHandlingScannedValue = true;
            // This runs outside the try block, so the finally block does not cover it and the flag
            // has to be cleared by hand on failure.
            var hasConnection = await ValidateConnectivity();
            if (!hasConnection)
            {
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["ValidateConnectivityErrorMes"];
                isHandlingScannedValue = false;
                return;
            }

            try
            {
                IsBusy = true;

                var receivings = await receiptModel.Search(receiptNumber);
                // Returning inside the try block still runs finally, which clears IsBusy and the
                // busy flag.
                if (receivings == null || !receivings.Any())
                {
                    ReceiptOrdNumValue.Error = (string)App.Current.Resources["NoRcvOrdersForCriteria"];
                    return;
                }
                // Only a single match is opened. Two or more matches show MultipleReceiptOredrs
                // instead of picking one.
                if (receivings.Count() == 1)
                {
                    var selectedReceiving = receivings.First();
                    // A single match whose row status is Completed is reported and not opened.
                    if (selectedReceiving.RowStatus.Status == Common.Model.Enum.StatusColors.Completed)
                    {
                        ReceiptOrdNumValue.Error = (string)App.Current.Resources["RcvCompleted"];
                        return;
                    }
                    await GoToSelectedOrder(receivings.First());
                }
                else
                {
                    ReceiptOrdNumValue.Error = (string)App.Current.Resources["MultipleReceiptOredrs"];
                }

            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex.Message, ex.StackTrace);
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["ScanningErroMsg"];
            }
            finally
            {
                IsBusy = false;
                isHandlingScannedValue = false;
            }
        }

        private async void OnFilterIcon_Clicked(object sender, EventArgs e)
        {
            var result = await ShowAdvancedSearchWindow();
            // A false result ends the handler without searching or changing the selection.
            if (!result)
            {
                return;
            }
            var filter = filterModel.GetReceivingFilter();
            try
            {
                var receptOrds = await receiptModel.Search(filter);
                // The selection comes from the model's Receipts collection, not from the value
                // that Search returned.
                receivingList.SelectedItem = receiptModel.Receipts?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex.Message, ex.StackTrace);
                ReceiptOrdNumValue.Error = (string)App.Current.Resources["ScanningErroMsg"];
            }
            finally
            {
                IsBusy = false;
            }
            
        }

        #region Helper Methods
        private async void ReceivingList_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The as cast gives null for any tapped item that is not a ReceiptHeader, and that
            // value is passed on unchanged.
            var order = e.Item as ReceiptHeader;
            await GoToSelectedOrder(order);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //rebind items, the records might be changed on receiving detail page.
            if (receiptModel.CurrentSelectedIndex > 0)
            {
                // This runs only when CurrentSelectedIndex is above zero; an index of 3, for
                // example, regenerates the record at index 3.
                await receiptModel.RegenerateReceiptHeaderRecord(receiptModel.CurrentSelectedIndex);
                // After the refresh, the selection goes back to the first receipt rather than to
                // the regenerated one.
                receivingList.SelectedItem = receiptModel.Receipts?.FirstOrDefault();
            }
        }
        #endregion
    }
}
