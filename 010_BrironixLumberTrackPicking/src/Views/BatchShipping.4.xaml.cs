/*
 * Handles the batch shipping page's toolbar actions: completing shipments into export files,
 * scanning pick-up and batch barcodes, adding a shipment, purging and refreshing. Scan-driven
 * actions first register a callback under an action key, then push a ScanPage whose scans call
 * that callback. Most work runs in Task.Run, and UI changes such as alerts, navigation and list
 * reloads are posted back through Device.BeginInvokeOnMainThread. Writing a shipping file goes
 * through the storage permission check in IsAllowToUse before the exporter is called.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        #region Properties

        /// <summary>
        /// Writes one export file per shipment whose Status equals the given status. exportOK
        /// becomes true when an item's file is written and its status updated, false when an item
        /// has no tags, and stays unchanged when a file could not be written, so the returned value
        /// follows the last item that set it.
        /// </summary>
        private async Task<bool> CompleteShippingAction(string status)
        {
            var exportOK = false;
            var time = DateTime.Now;
            var filename = string.Empty;
            var location = string.Empty;
            // The query is lazy, so Count() and the foreach each enumerate ShipmentList again.
            var orderItems = model.ShipmentList.Where(x => x.Status == status);
            if (orderItems.Count() > 0)
            {
                foreach (var item in orderItems)
                {
                    // The name is built from padded parts, e.g. shipment 123 with order 45 starts
                    // "SHP_00000123_45_", then a two-digit year, month and day, an underscore,
                    // hour, minute and second. The millisecond is padded to at least two digits,
                    // so 7 becomes "07" while 123 stays three digits.
                    filename = "SHP_" + item.ShipmentNumber.ToString().PadLeft(8, '0') + "_" + item.OrderNumber.ToString()
                    + "_" + time.Year.ToString().Substring(2) + time.Month.ToString().PadLeft(2, '0')
                    + time.Day.ToString().PadLeft(2, '0') + "_" + time.Hour.ToString().PadLeft(2, '0')
                    + time.Minute.ToString().PadLeft(2, '0') + time.Second.ToString().PadLeft(2, '0')
                    + time.Millisecond.ToString().PadLeft(2, '0') + ".txt";

                    // The model's current shipment and order are set to this item before its tags
                    // are fetched and then read from model.Tags.
                    model.ShipmentNumber = item.ShipmentNumber;
                    model.OrderNumber = item.OrderNumber;

                    await model.GetTags();
                    if (model.Tags.Count > 0)
                    {
                        location = string.Empty;
                        // Passing true lets the check prompt the user for storage permission when
                        // it is not yet granted.
                        if (await IsAllowToUse<StoragePermission>(true))
                            location = DependencyService.Get<IDependencyExportFile>().CreateShippingFile(filename, model.Tags);

                        // The status is updated only when a file location came back; if permission
                        // is refused, location is empty,
                        // and that decides whether this item is marked.
                        if (!string.IsNullOrEmpty(location))
                        {
                            await model.UpdateSt(item.OrderNumber, item.ShipmentNumber);
                            // Location keeps the path of the most recently written file.
                            Location = location;
                            exportOK = true;
                        }
                    }
                    else
                        exportOK = false;
                }
            }

            return exportOK;
        }

        /// <summary>
        /// Registers the "#cmdPickUp" scan callback before pushing the scan page, so each scan on
        /// that page runs the handler below.
        /// </summary>
        private async void OnPickUpAction()
        {
            var page = new ScanPage();

            Brironix.LumberTrack.Common.Action.OnAction("#cmdPickUp", async (sender, data) =>
            {
                page.ResetBeep();

                // A null payload gives a null text, which is handed to ParsePickUpBarcode as is.
                var text = ((data)?.Data)?.ToString();
                if (model.SearchViewModel.SearchViewModel.ParsePickUpBarcode(text, out var shipNum))
                {
                    var loader = new BatchProgressBarLoader();

                    try
                    {
                        await Task.Run(async () =>
                        {
                            var valid = true;
                            var exportCompleted = false;
                            // An earlier export that did not finish is moved first; if it still
                            // cannot be completed, the old export page is shown and this scan is
                            // not processed.
                            var incompletedExport = ShippingTransferFile.GetIncompletedExport();

                            if (incompletedExport != null)
                            {
                                exportCompleted = await ShippingTransferFile.MoveIncompletedOrders(model.OrgId, incompletedExport);

                                if (!exportCompleted)
                                {
                                    // pop up old export
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        var popupExport = new ShippingFileExport(false);
                                        await Navigation.PushAsync(popupExport);
                                    });
                                    valid = false;
                                }
                            }

                            if (valid)
                            {
                                var orderShipment = model.ShipmentList.FirstOrDefault(x => x.ShipmentNumber == shipNum);

                                if (orderShipment != null)
                                {
                                    // Only NotReported shipments are exported; any other status
                                    // gets the already-shipped warning.
                                    if (orderShipment.Status == ShippingStatus.NotReported)
                                    {
                                        // The shipment is picked up on the main thread only when
                                        // the ERP export reports success; otherwise a warning is
                                        // shown.
                                        var exported = await model.ExportShippingTransactions(orderShipment, loader);
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            if (exported)
                                                await PickUpOrderShipment(orderShipment);
                                            else
                                                await DisplayAlert(AppResources.AlertWarning, AppResources.UnableUpdateShipmentInVendorERP, AppResources.Close);
                                        });

                                        await Task.Delay(10);
                                    }
                                    else
                                        Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.AlertWarning, "This shipment has already been shipped.", AppResources.Close));
                                }
                                else
                                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.AlertWarning, AppResources.InvalidBarCode, AppResources.Close));
                            }

                            // Runs after every branch inside the task, including an invalid
                            // barcode or a blocked earlier export.
                            await ExecuteCompleteAction(page);
                        });
                    }
                    catch (Exception exp)
                    {
                        // Any exception thrown inside the task is shown as an alert, and the
                        // loader is still closed afterwards.
                        await DisplayAlert(AppResources.AlertDefaultTitle, exp.Message, AppResources.Close);
                    }

                    loader.Close();
                }
                else
                    await DisplayAlert(AppResources.AlertWarning, AppResources.InvalidBarCode, AppResources.Close);

                // Ends the scan beep whether the barcode was valid or not.
                page.BeepEndAction();
            });

            await Navigation.PushAsync(page);
        }

        private async void NewShipmentActions()
        {
            // With no selected ShipItem, shipment and order are passed to the add page as "0".
            var shipNum = 0;
            var ordNum = 0;

            if (ShipItem != null)
            {
                shipNum = ShipItem.ShipmentNumber;
                ordNum = ShipItem.OrderNumber;
            }

            await Navigation.PushAsync(new BatchShippingAddShipment(shipNum.ToString(), ordNum.ToString(), false, model));
        }

        private async void ExportActions()
        {
            // The callback is registered before the scan page opens, so a scanned batch barcode
            // reaches OnExportAction.
            Brironix.LumberTrack.Common.Action.OnAction("#cmdScanPage", (sender, data) =>
           {
               OnExportAction(data.Data.ToString());
           });

            await Navigation.PushAsync(new ScanPage());
        }

        private async void OnExportAction(string text)
        {
            var loader = new BatchProgressBarLoader();

            await Task.Run(() =>
            {
                var batch = 0;
                // Every run of non-alphanumeric characters becomes one space before parsing. For
                // example "12345\r" becomes "12345 ", which int.TryParse accepts because
                // surrounding whitespace is allowed, while "B-12345" becomes "B 12345" and is
                // rejected as an invalid barcode.
                text = Regex.Replace((text == null) ? string.Empty : text.ToString(), @"[^0-9a-zA-Z]+", " ");
                if (int.TryParse(text, out batch))
                {
                    Device.BeginInvokeOnMainThread(async () => await model.CreateShipmentExport(batch, loader));
                }
                else
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert(AppResources.AlertWarning, AppResources.InvalidBarCode, AppResources.Close));
            });

            loader.Close();
        }

        private async void PurgeDataAction()
        {
            // Nothing is purged unless the user chooses OK.
            var answer = await MessageBox.Show("Are you certain you want to purge all exported shipping data?", "LumberTrack Batch - Shipping", MessageBoxButtons.OKCancel, this);

            if (answer)
            {
                // The list is reloaded and redrawn only when Purge reports success.
                if (await model.Purge(model.ShipmentList))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The model is reloaded off the UI thread, then the list is rebuilt from
                        // it on the main thread.
                        await Task.Run(() => { model.LoadModel(); });
                        LoadShipmentList();
                        await ExecuteCompleteAction(this);
                    });
                }
            }
        }

        private async void RefreshActions()
        {
            var loader = new BatchProgressBarLoader();

            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Reload, list rebuild and completion action all run in order on the main
                    // thread.
                    await model.ReloadModel();
                    LoadShipmentList();
                    await ExecuteCompleteAction(this);
                });
            });

            loader.Close();
        }
        #endregion

        /// <summary>
        /// Returns true only when the final storage permission status is Granted. With request set
        /// to false it only checks; with true and no grant, the user is asked, and permission is
        /// requested only when the Settings button is chosen.
        /// </summary>
        public async Task<bool> IsAllowToUse<T>(bool request = false) where T : BasePermission, new()
        {
            var permissions = DependencyService.Get<IDependencyStorage>();
            var status = await permissions.CheckStoragePermissions();

            if (status != PermissionStatus.Granted && request)
            {
                var choice = await DisplayAlert("Storage Access", "Storage permission is required to store the CV file", AppResources.Settings, AppResources.Cancel);

                if (choice)
                    status = await permissions.RequestStoragePermissions();
            }

            return status == PermissionStatus.Granted;
        }
    }
}
