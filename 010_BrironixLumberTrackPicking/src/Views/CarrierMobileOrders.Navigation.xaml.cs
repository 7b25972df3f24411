/*
 * Drives the carrier orders screen: it resets and focuses the scan entry, opens the quick transfer
 * page, and turns a typed or scanned shipment/order number into a filtered order list and, when it
 * resolves to one order, a push to the picking page. ValidateAndSearchForOrder filters the local
 * shipmentOrders list, then asks carrierModel to resolve the scan and hands any order it selects
 * to GoToSelectedOrder. SetProcessingAsync turns the busy state on and off around each step, and
 * the isHandlingScannedValue flag keeps a second scan from starting while one is still being
 * handled.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class CarrierMobileOrders : HHStatusBarContentPage
    {
        #region Workflow Methods
        /// <summary>
        /// Turns on the busy state, clears the view, reloads the list from CarrierModelBack when it
        /// is set, then after a 500 ms wait unfocuses the entry and refocuses it through the
        /// platform service.
        /// </summary>
        private async void StartView()
        {
            await SetProcessingAsync(true);

            clearView();

            if (CarrierModelBack != null)
                UpdateItemsSource(CarrierModelBack.ShipmentOrders);
            await Task.Delay((500));
            this.shipNumValue.Entry.Unfocus();
            DependencyService.Get<IDependencyCodesMasterActions>().SetFocus(this.shipNumValue.Entry);
            // When keepProcessing is true the busy state is left on, so some later step has to
            // turn it off.
            if (!keepProcessing)
                await SetProcessingAsync(false);
        }

        /// <summary>
        /// The handlers are attached before the page is pushed, so events the new page raises reach
        /// this page, and the finally block turns off the busy state even if the push throws.
        /// </summary>
        private async void GoToQuickTransfer()
        {
            await SetProcessingAsync(true);

            try
            {
                CreateQuickTransfer quickTransfer = new CreateQuickTransfer();
                quickTransfer.TransferCreated += OnTransferCreated;
                quickTransfer.TransferCreating += OnTransferCreating;

                await Navigation.PushAsync(quickTransfer);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
        #endregion

        #region Private Methods
        private async Task ValidateAndSearchForOrder()
        {
            try
            {
                // Reentry guard: a scan that arrives while another is being handled is dropped
                // without any message.
                if (isHandlingScannedValue)
                    return;

                isHandlingScannedValue = true;

                // When the connectivity check fails, the flag is reset in the else branch, because
                // the inner finally block is never reached on that path.
                if (await ValidateConnectivity())
                {
                    try
                    {
                        await SetProcessingAsync(true);

                        string shpValText = string.Empty;
                        string orderValText = string.Empty;

                        if (!string.IsNullOrEmpty(shipNumValue.Text))
                        {
                            // A 16-character value is split in two, so "1234567800000042" gives
                            // shipment "12345678" and order "00000042". Any other length uses the
                            // whole text as the shipment and leaves the order part empty.
                            orderValText = shipNumValue.Text.Length == 16 ? shipNumValue.Text.Substring(8, 8) : string.Empty;
                            shpValText = (shipNumValue.Text.Length == 16 ? shipNumValue.Text.Substring(0, 8) : shipNumValue.Text);

                            // Only the shipment part has to parse. The parsed number is what goes
                            // to the model lookup, while the text form is used for the local
                            // filter.
                            if (double.TryParse(shpValText, out double ShpNum))
                            {
                                IEnumerable<ShipmentOrder> Items = null;

                                if (string.IsNullOrEmpty(orderValText))
                                {
                                    // Matching is a substring test on the string form of shpnum,
                                    // and orders with no packed carton are left out.
                                    Items = shipmentOrders.Where(x => x.shpnum.ToString().Contains(shpValText) && x.packed_ctn >= 1);
                                }
                                else
                                {
                                    Items = shipmentOrders.Where(x => x.shpnum.ToString().Contains(shpValText) && x.ordnum.ToString().Contains(orderValText) && x.packed_ctn >= 1);
                                }

                                // Items is a deferred LINQ query, so Any, FirstOrDefault and Count
                                // each run the filter again over shipmentOrders.
                                if (Items != null && Items.Any())
                                {

                                    CarrierInfoList.ItemsSource = new ObservableCollection<ShipmentOrder>(Items);
                                    CarrierInfoList.SelectedItem = Items.FirstOrDefault();


                                    // With several local matches the user picks from the narrowed
                                    // list, and no model lookup or navigation takes place. The
                                    // early return also leaves the entry text in place.
                                    if (Items.Count() > 1)
                                    {
                                        // Processing is turned off here, as the return skips the
                                        // call further down; the finally block resets the reentry
                                        // flag.
                                        await SetProcessingAsync(false);
                                        return;
                                    }

                                }
                                else
                                {
                                    // With no local match the full list is shown again, but the
                                    // model lookup below still runs.
                                    CarrierInfoList.ItemsSource = new ObservableCollection<ShipmentOrder>(shipmentOrders);
                                }

                                // The order part is passed as text and is empty when the scan was
                                // not 16 characters. What happens next depends on both the
                                // returned flag and carrierModel.selectedOrder.
                                var readyToShip = await carrierModel.GetScannedValue(ShpNum, orderValText);

                                // The "not found" alert appears only when the lookup returns true
                                // yet no order was selected; a failed lookup has shown its message.
                                if (carrierModel.selectedOrder == null && readyToShip)
                                {
                                    await MessageBox.Alert("Shipment/Order not found.");
                                }
                                else if (carrierModel.selectedOrder != null)
                                {
                                    await GoToSelectedOrder(carrierModel.selectedOrder, PickingMainModulOptions.ShpViewOptions.AutoPicked);
                                }
                            }
                            else
                            {
                                await MessageBox.Alert("Invalid Shipment/Order #");
                            }

                            // The entry is cleared after every handled value, whether or not it
                            // parsed.
                            shipNumValue.Text = string.Empty;
                        }
                        else
                        {
                            await MessageBox.Alert("Please, enter a valid Shipment/Order #");
                        }

                        await SetProcessingAsync(false);
                    }
                    catch (Exception ex)
                    {
                        // Only PickingRemoteException produces a message. Any other exception ends
                        // the attempt silently, apart from the flag reset in finally.
                        if (ex is PickingRemoteException)
                            await MessageBox.Alert("Please, verify your Network Connection.");
                    }
                    finally
                    {
                        isHandlingScannedValue = false;
                    }
                }
                else
                {
                    isHandlingScannedValue = false;
                }
            }
            catch (Exception ex)
            {
                if (ex is PickingRemoteException)
                    await MessageBox.Alert("Please, verify your Network Connection.");
            }
        }

        /// <summary>
        /// Records the order, picks the view option, and only when the session is connected builds
        /// a MobilePickingItemsViewModel from the order's shipment and order numbers. The session's
        /// IsPickingSummary setting then decides which navigation path runs.
        /// </summary>
        private async Task GoToSelectedOrder(ShipmentOrder order, PickingMainModulOptions.ShpViewOptions shpOption)
        {
            try
            {
                selectedOrder = order;

                // AutoPicked passes through unchanged, and every other option becomes Normal.
                PickingMainModulOptions.ShpViewOptions shpOptions = PickingMainModulOptions.ShpViewOptions.Normal;

                if (shpOption == PickingMainModulOptions.ShpViewOptions.AutoPicked)
                {
                    shpOptions = PickingMainModulOptions.ShpViewOptions.AutoPicked;
                }

                if (app.Session.IsConnected)
                {
                    var Apps = (App)App.Current;

                    session = (Model.Session)Apps.Session;
                    MobilePickingItemsViewModel vm = new MobilePickingItemsViewModel(order.shpnum.ToString(), order.ordnum.ToString());

                    vm.OrdNum = selectedOrder.ordnum;
                    vm.OrderNumLab = "Ord#: " + selectedOrder.ordnum;

                    pickingSummary = session.IsPickingSummary;

                    // For any value other than "NO", the page is pushed only when
                    // carrierModel.selectedOrder is set, and its ordnum replaces the one taken
                    // from the order argument.
                    if (pickingSummary != "NO")
                    {
                        if (carrierModel.selectedOrder == null)
                        {
                            await MessageBox.Alert("Shipment/Order not found.");
                        }
                        else
                        {
                            vm.OrdNum = carrierModel.selectedOrder.ordnum;

                            PickingMainModule MainModule = new PickingMainModule(vm, shpOptions);

                            await Navigation.PushAsync(MainModule);
                        }
                    }
                    else
                    {
                        // In the "NO" path the page opens only if vm.Result1 has entries.
                        // Otherwise the view model's result message is shown, if it has one.
                        // IsProcessing is set directly here rather than through
                        // SetProcessingAsync.
                        IsProcessing = true;

                        if (vm.Result1 == null || vm.Result1?.Count == 0)
                        {
                            if (!string.IsNullOrEmpty(vm.RootPickingItemsResultMessage))
                                await MessageBox.Show(vm.RootPickingItemsResultMessage);
                        }
                        else
                        {
                            PickingMainModule MainModuleTwo = new PickingMainModule(vm, shpOptions);
                            await Navigation.PushAsync(MainModuleTwo);
                        }

                        IsProcessing = false;
                    }
                }
                else
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true);
                }
            }

            // Reached after normal completion or a caught AggregateException, so the busy state is
            // turned off on both paths.
            await SetProcessingAsync(false);
        }
        #endregion
    }
}
