/*
 * Shows the receipt items for one receiving number and purchase order, and lets the user enter a
 * received quantity for each one. Tapping an item first checks Wi-Fi, then prompts for quantities
 * in list order from the tapped item to the end. The user can cancel a prompt to stop early. Each
 * quantity goes to the shared view model, and the list is then reloaded from a fresh view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]	
	public partial class ReceivingItemPage : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
	{
        /// <summary>
        /// Set from the model's items in the constructor; Refresh does not update it.
        /// </summary>
        IEnumerable<ReceiptItem> _receivingItem;
        ReceiptItem selectedReceivingItem;
        Session session;
        App app;
        /// <summary>
        /// Set by GoToSelectedReceiving when the user cancels a prompt, and read by the tap handler
        /// to stop stepping through items.
        /// </summary>
        bool cancelItem;

        /// <summary>
        /// The current view model. It is both the page's binding source and where quantities are
        /// written. Refresh swaps in a new instance.
        /// </summary>
        ReceivingItemViewModel receivingItemsModel;
        

        public ReceivingItemPage (ReceivingItemViewModel model)
		{
            InitializeComponent ();

            Title = "Receiving";
            receivingItemsModel = model;
            BindingContext = receivingItemsModel;
            _receivingItem = model.ReceiptsItem;
            app = (App)App.Current;
            session = (Session)app.Session;
            rcvNumberValue.Text = receivingItemsModel.RcvNumber.ToString ();
            pONumberValue.Text = receivingItemsModel.PONumber.ToString ();

            ReceivingItemList.ItemTapped += ReceivingListItem_OnItemTapped;
        }

        /// <summary>
        /// Prompts in sequence from the tapped index onward. For example, tapping index 2 of 5
        /// items prompts items 2, 3 and 4 unless one is cancelled. The list is refreshed afterwards
        /// even if the user cancelled.
        /// </summary>
        private async void ReceivingListItem_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            await SetProcessingAsync(true);

            if (await ValidateConnectivity())
            {
                var receivingItemModel = receivingItemsModel;
                int initialIndex= e.ItemIndex;
                // Count is read on each pass, so the loop bound follows the model's current list.
                while(initialIndex < receivingItemModel.ReceiptsItem.Count)
                {
                    ReceiptItem order = receivingItemModel.ReceiptsItem[initialIndex];
                    await GoToSelectedReceiving(order);
                    if (cancelItem)
                        break;

                    initialIndex++;
                }

                await Refresh();
            }
            await SetProcessingAsync(false);
        }

        /// <summary>
        /// Shows the network alert and returns false only when the session reports Wi-Fi is off.
        /// </summary>
        private async Task<bool> ValidateConnectivity()
        {
            return await Task.Run(async () =>
            {

                if (!session.IsWifiConnected)
                {
                    await MessageBox.Alert("Please, verify your Network Connection.");
                    return false;
                }
                return true;

            });
        }

        /// <summary>
        /// Asks for a positive whole-number quantity for one item and stores it through the view
        /// model.
        /// </summary>
        private async Task GoToSelectedReceiving(ReceiptItem order)
        {
            selectedReceivingItem = order;
            ReceivingItemViewModel receivingItemsModel = this.receivingItemsModel;
           
            string prompt = (!string.IsNullOrEmpty(order.description)) ? (string.Format(
                "Enter quantity for {0}, {1}", (order.description), (order.FormattedAttributes))) : "Enter Quantity";

            var keyboard = Keyboard.Numeric;
            try
            {
                // A disconnected session only shows the alert and does not change cancelItem.
                if (!this.app.Session.IsConnected)
                {
                    await MessageBox.Alert("Please, verify your Network Connection.");
                }
                else
                {
                    App app = (App)App.Current;
                    session = (Session)app.Session;

                    var recive = await app.DisplayPromptAsync("Receiving", prompt, "OK", "Cancel", null, -1, keyboard);
                    // Input that cannot be parsed becomes -1, so "abc" is re-prompted.
                    int result = int.TryParse(recive, out result) ? result : -1;


                    cancelItem = false;

                    // Zero and negative numbers are rejected like non-numbers. A null reply means
                    // the user pressed Cancel and ends the loop.
                    while ((recive != null) && result <= 0)
                    {
                        await DisplayAlert("Alert", "Please type numbers", "OK");
                        recive = await app.DisplayPromptAsync("Receiving", prompt, "OK", "Cancel", null, -1, keyboard);
                        result = int.TryParse(recive, out result) ? result : -1;
                    }

                    if (recive == null)
                    {
                        cancelItem = true;
                    }
                    else
                    {
                        receivingItemsModel.SetQuantity(order.rcvNum, order.rcvItem, order.purItem, result);


                        // The page is popped only when the view model reports the quantity as
                        // saved.
                        if (receivingItemsModel.IsSaved)
                        {
                            await Navigation.PopAsync();
                        }
                    }

                    app = null;
                }
            }
            catch (AggregateException)
            {
                await MessageBox.Alert("Please, verify your Network Connection.");
            }
            receivingItemsModel = null;
            prompt = null;
            keyboard = null;

            await SetProcessingAsync(false);
        }

        /// <summary>
        /// Builds a new view model for the same receiving and PO numbers and loads its items. Only
        /// the list's binding context is replaced, not the page's.
        /// </summary>
        private async Task Refresh()
        {
            ReceivingItemViewModel receivingItemsModel = new ReceivingItemViewModel (this.receivingItemsModel.RcvNumber, this.receivingItemsModel.PONumber);

            await receivingItemsModel.GetReceiptsItemAsync(this.receivingItemsModel.RcvNumber, this.receivingItemsModel.PONumber);
            ReceivingItemList.BindingContext = receivingItemsModel;
            this.receivingItemsModel = receivingItemsModel;

            await SetProcessingAsync(false);
            receivingItemsModel = null;
        }
    }
}
