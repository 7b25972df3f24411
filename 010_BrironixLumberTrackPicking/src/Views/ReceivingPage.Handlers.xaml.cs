/*
 * Handles the receiving page's user actions: opening the advanced search, tapping a receipt in the
 * list, and pressing the search button. The handlers turn the processing indicator on and off
 * around their work through SetProcessingAsync. Before network work, the advanced search and
 * list-tap handlers check Wi-Fi through ValidateConnectivity. GoToSelectedOrder loads a receipt's
 * items and opens the item page once the receipt model resolves the order.
 */
namespace Brironix.LumberTrack.Picking.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using System.Linq;
    using System.Threading.Tasks;

    using Brironix.LumberTrack.Common;
    using Brironix.LumberTrack.Common.Exceptions;
    using Brironix.LumberTrack.Common.UI;
    using Brironix.LumberTrack.Common.UI.Controls;

    using Brironix.LumberTrack.Picking.Model;
    using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
    using Brironix.LumberTrack.Picking.ViewModel;


    public partial class ReceivingPage : HHStatusBarContentPage
    {
        /// <summary>
        /// Opens the advanced search page with this page's filter and receipt models, so search
        /// criteria and lookups are shared between the two pages.
        /// </summary>
        private async void FilterIcon_Clicked(object sender, EventArgs ev)
        {
            try
            {
                if (await this.ValidateConnectivity())
                {
                    var view = new ReceivingAdvancedSearchPage(this.filterModel, this.receiptModel);

                    // The handler is attached before the push so it is in place when the search
                    // page raises Searched.
                    view.Searched += async (s, e) => 
                    {
                        await this.SetProcessingAsync();

                        // Only a search yielding exactly one receipt jumps straight to that order.
                        // If the binding context or Receipts is null, the null-conditional gives
                        // null, the comparison is false, and the list is left as it is.
                        if (((ReceivingViewModel)this.BindingContext)?.Receipts?.Count == 1)
                        {
                            await this.GoToSelectedOrder(((ReceivingViewModel)this.BindingContext)?.Receipts?.FirstOrDefault());

                            // The receipts are reloaded after returning from the order, and the
                            // list view is rebound to the refreshed collection.
                            await ((ReceivingViewModel)this.BindingContext)?.GetReceiptsAsync();

                            this.receivingList.ItemsSource = ((ReceivingViewModel)this.BindingContext).Receipts;
                        }

                        await this.SetProcessingAsync(false);
                    };

                    await Navigation.PushAsync(view);
                }
            }
            catch (AggregateException ex)
            {
                // Only a remote picking failure inside the aggregate shows the network alert;
                // other aggregate exceptions are caught without a message.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                }
            }

        }

        /// <summary>
        /// Returns true only when the session reports Wi-Fi. Otherwise it shows the network alert
        /// itself, so callers need not alert again.
        /// </summary>
        private async Task<bool> ValidateConnectivity()
        {
            var connected = false;

            if (this.session.IsWifiConnected)
            {
                connected = true;
            }
            else
            {
                await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
            }

            return connected;
        }

        private async Task GoToSelectedOrder(ReceiptHeader order)
        {
            try
            {
                this.selectedReceiving = order;

                // This check uses the app session's IsConnected, which is separate from the Wi-Fi
                // check done by callers.
                if (this.app.Session.IsConnected)
                {
                    var app = (App)Application.Current;
                    this.session = (Brironix.LumberTrack.Picking.Model.Session)app.Session;
                    var viewModel = new ReceivingItemViewModel(this.selectedReceiving.rcvNum, this.selectedReceiving.purNum);

                    await viewModel.GetReceiptsItemAsync(this.selectedReceiving.rcvNum, this.selectedReceiving.purNum);

                    viewModel.RcvNumber = this.selectedReceiving.rcvNum;

                    // The receipt model looks up the order by receipt and purchase numbers; a null
                    // SelectedReceipt afterwards means no match was found.
                    await this.receiptModel.GetScannedValue(order.rcvNum, order.purNum.ToString());

                    if (this.receiptModel.SelectedReceipt == null)
                    {
                        await MessageBox.Alert("Shipment/Order not found.", false, false, false, false);
                    }
                    else
                    {
                        // RcvNumber is replaced with the number of the receipt the model resolved
                        // before the item page is built.
                        viewModel.RcvNumber = this.receiptModel.SelectedReceipt.rcvNum;
                        var view = new ReceivingItemPage(viewModel);
                        await Navigation.PushAsync(view);
                    }
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                }
            }
            catch (AggregateException)
            {
                await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
            }

            // Runs after success, a not-found alert, or a caught AggregateException, so the
            // indicator is cleared in each of those cases.
            await this.SetProcessingAsync(false);
        }

        private async void ReceivingList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await this.SetProcessingAsync();

            if (await this.ValidateConnectivity())
            {
                // After returning, the list's selection is cleared so the same row can be tapped
                // again.
                await GoToSelectedOrder((ReceiptHeader)e.Item);
            }

            ((ListView)sender).SelectedItem = null;

            await this.SetProcessingAsync(false);
        }

        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            await this.SetProcessingAsync();

            await this.ValidateScannedValue();

            await this.SetProcessingAsync(false);

        }
    }
}
