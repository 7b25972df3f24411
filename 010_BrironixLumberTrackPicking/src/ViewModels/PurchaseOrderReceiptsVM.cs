/*
 * Loads the open receipts when the page appears and publishes either the list or an error text.
 * OnAppearing blocks on ReceivingViewModel's loader, takes its Receipts and announces them on the
 * main thread. On failure, DisplayMessage's Message is set, and its PropertyChanged lets the page
 * show it through OnMessageSet. OnDisappearing clears the message.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModels
{
    // The open receipts for ReceivingPage(): loaded when the page appears; a failure is set on DisplayMessage.
    public class PurchaseOrderReceiptsVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ObservableCollection<ReceiptHeader> Receipts { get; private set; }
        public PageState DisplayMessage { get; } = new PageState();
        public PageState ViewModelHelper { get; } = new PageState();

        public void OnAppearing()
        {
            var model = new ReceivingViewModel();
            try
            {
                // Wait blocks the calling thread until loading ends; a failure arrives wrapped in
                // an AggregateException, which the catch below takes.
                model.GetReceiptsAsync().Wait();
                Receipts = model.Receipts;
                Device.BeginInvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Receipts))));
            }
            catch (Exception)
            {
                // The first server error's text is used when the result holds any errors; a null
                // result or error list gives the network hint.
                DisplayMessage.Message = model.PurchaseOrderReceiptResult?.errors?.Count > 0 ? model.PurchaseOrderReceiptResult.errors[0]._errorMsg : "Please, verify your Network Connection.";
            }
        }

        /// <summary>
        /// Setting null still raises PropertyChanged, and OnMessageSet skips empty messages, so
        /// nothing is shown.
        /// </summary>
        public void OnDisappearing() => DisplayMessage.Message = null;
    }

    public class PageState : INotifyPropertyChanged
    {
        string message;
        public event PropertyChangedEventHandler PropertyChanged;
        public string Message { get => message; set { message = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Message))); } }
    }

    public class BarcodeOrCardNumberEventArgs : EventArgs
    {
    }

    public static class ReceiptsPageExtensions
    {
        // Shows the message the page's receipts model has set.
        public static void OnMessageSet(this Page page)
        {
            var message = (page.BindingContext as PurchaseOrderReceiptsVM)?.DisplayMessage.Message;
            if (!string.IsNullOrEmpty(message)) Device.BeginInvokeOnMainThread(async () => await MessageBox.Show(message));
        }
    }
}
