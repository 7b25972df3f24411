/*
 * Drives a batch shipping page: when it appears it checks Wi-Fi and, if configuration sending is
 * on, registers the device to decide licensing, then replaces its content with a shipping picking
 * list. Tag entry goes through ExecuteCompleteAction, which inserts the tag, updates the shipment,
 * refreshes a second view model's tags and search bar, and completes a TaskCompletionSource.
 * DisplaySearchBox rebuilds the view model from the numbers held in ShpNum and OrdNum, so callers
 * store those first. The model field, its shared SearchViewModel and the app-wide SearchBack flag
 * are the state the handlers share.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.ExternalDevice;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Logic.Processor;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        #region construct

        #endregion construct

        #region views

        private async void ExecuteCompleteAction()
        {
            // Passes this page to the single-argument overload; as an async void method, any
            // exception it raises is not returned to the caller.
            await ExecuteCompleteAction(this);
        }

        private async void ExecuteCompleteAction(TaskCompletionSource<bool> tcs, string txt, HHStatusBarContentPage page)
        {
            // The current numbers are kept in ShpNum and OrdNum so that DisplaySearchBox can later
            // rebuild the model with them, while the model itself is switched to the shipment this
            // page was opened for.
            ShpNum = model.ShipmentNumber;
            OrdNum = model.OrderNumber;
            model.ShipmentNumber = ShipItem.ShipmentNumber;
            model.OrderNumber = ShipItem.OrderNumber;

            // A separate view model that shares the search state loads the tags, so the bound
            // model is not reloaded in the middle of the update.
            var updContent = new BatchShippingViewModel(model.SearchViewModel);
            var x = Tagnum;

            if (!string.IsNullOrEmpty(txt))
            {
                // A false result from InsertTag is reported as a duplicate tag; a false result
                // from UpdateStBack is reported as a tag error. An empty or null text is rejected
                // before either call.
                if (await model.InsertTag(txt))
                {
                    if (await model.UpdateStBack(model.OrderNumber, model.ShipmentNumber))
                    {
                        // The UI update runs on the main thread, because the awaited service calls
                        // may resume on another thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await page.SetProcessingAsync(true);

                            updContent.ShipmentNumber = model.ShipmentNumber;
                            updContent.OrderNumber = model.OrderNumber;
                            await updContent.GetTags();

                            updContent.ImplementSearchBar(updContent.ShipmentNumber.ToString(), updContent.OrderNumber.ToString());
                            await model.MessageInsertTag.Alert(true, allowCancel: true);

                            model.SearchViewModel.SearchText = string.Empty;
                            searchBar.ViewModel.SearchDescription = updContent.SearchViewModel.SearchDescription;

                            // SetResult throws if tcs has already been completed, so each source
                            // can be passed here only once.
                            tcs.SetResult(true);
                            if (page.GetType().Name != "BatchShippingAddShipment")
                            {
                                await page.PopDialogAsync();
                                // The task was completed with true just above, so this await
                                // returns at once.
                                if (await tcs.Task)
                                {
                                    DisplaySearchBox(page);
                                    await ShowSearchBar();
                                }
                                else
                                {
                                    var newContent = new BatchShippingViewModel();
                                    page.BindingContext = newContent;
                                }
                            }

                            await page.SetProcessingAsync(false);
                        });
                    }
                    else
                    {
                        await "An error occurred. Please verify the Tag Number.".Alert();
                    }
                }
                else
                {
                    await "Duplicated tag. Please verify.".Alert();
                }
            }
            else
            {
                await "Please enter a valid Tag Number.".Alert();
            }
        }

        private void DisplaySearchBox(HHStatusBarContentPage page)
        {
            // The pop is started but not awaited, so the code below runs while the dialog may
            // still be closing.
            page.PopDialogAsync();
            if (page.GetType().Name != "BatchShippingAddShipment")
            {
                foreach (var view in Icons)
                {
                    // Icons are added to this page's toolbar even when a different page is passed
                    // in.
                    ToolbarItems.Add(view);
                }
                // The new model keeps the shared SearchViewModel and takes the numbers last saved
                // in ShpNum and OrdNum.
                model = new BatchShippingViewModel(model.SearchViewModel) { ShipmentNumber = ShpNum, OrderNumber = OrdNum };
                page.BindingContext = model;
            }
        }
        #endregion views

        #region initialization

        public BatchShipping()
        {
            InitializeComponent();
            // Removes every toolbar item present after InitializeComponent, so this constructor
            // starts with an empty toolbar; the shipment constructor does not clear it.
            ToolbarItems.Clear();

            /* ========================================= */
            model = new BatchShippingViewModel();
            BindingContext = model;
            /* ========================================= */
        }

        public BatchShipping(Shipments shipment)
        {
            InitializeComponent();

            /* ========================================= */
            model = new BatchShippingViewModel();
            BindingContext = model;
            ShipItem = shipment;
            /* ========================================= */

            DisplaySearchBox(this);
            // These numbers are set after DisplaySearchBox, because that call replaces the model;
            // assigning them to the new object also updates the page it is bound to.
            model.ShipmentNumber = ShipItem.ShipmentNumber;
            model.OrderNumber = ShipItem.OrderNumber;
        }

        private async Task<string> RegisterMACAddress()
        {
            string result;
            try
            {
                result = await Xamarin.Forms.DependencyService.Get<Common.Interfaces.IDependencyWebServicePortalData>().RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper(), null);
            }
            catch (Exception)
            {
                // Any failure of the service call becomes an empty string, which Validate treats
                // as a failed validation.
                result = string.Empty;
            }
            return result;
        }

        private async Task Validate()
        {
            IsProcessing = true;
            if (session.IsWifiConnected)
            {
                // ToUpper makes the check case-insensitive ("yes" passes), and it needs sendConfig
                // to be non-null.
                if (sendConfig.ToUpper() == "YES")
                {
                    currentApp.IsDeviceLicensed = true;
                    var result = await RegisterMACAddress();
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Any comma-separated element that exactly equals FALSE revokes the
                        // license: "TRUE,FALSE" gives false. A part such as " FALSE" with a space
                        // does not match.
                        string[] _resultArray = result.Split(new string[] { "," }, StringSplitOptions.None);
                        foreach (var x in _resultArray)
                        {
                            if (x == "FALSE")
                            {
                                currentApp.IsDeviceLicensed = false;
                            }
                        }
                    }
                    else
                    {
                        // Without Wi-Fi, or with sending turned off, neither SuccessValidate nor
                        // IsDeviceLicensed is changed.
                        SuccessValidate = false;
                        currentApp.IsDeviceLicensed = false;
                    }
                }
            }
            IsProcessing = false;
        }

        #endregion
        #region validateNetwork
        private async Task<bool> ValidateNetwork()
        {
            bool response = false;
            
            if (session.IsWifiConnected)
            {
                response = true;
            }
            else
            {
                await "Please, verify your Network Connection.".Alert(true);
            }
            return response;
        }
        #endregion

        protected override async void OnAppearing()
        {

            // The model is bound only when the network, validation and licensing checks all pass;
            // when a check fails, an alert is shown instead.
            if((await ValidateNetwork()) == true)
            {
                await Validate();
                if (SuccessValidate == true)
                {
                    if (currentApp.IsDeviceLicensed == true)
                    {
                        BindingContext = model;
                    }
                    else
                    {
                        await "Device is not configured correctly. The device MAC address has not been configured in this LumberTrack application.".Alert();
                    }
                }
                else
                {
                    await "Authentication error. Verify your configuration.".Alert();
                }
            }
            // The picking list replaces the page content whether or not validation passed.
            ShippingList = new PickingList(currentApp)
            {
                IsShipping = true
            };

            Content = ShippingList as View;

            // The base method runs last, after all the awaited checks have finished.
            base.OnAppearing();
        }

        ClearPickUp claim = new ClearPickUp();

        protected override bool OnBackButtonPressed()
        {
            model.SearchViewModel.SearchText = string.Empty;
            // Returning false lets the default back navigation go ahead after the search text is
            // cleared.
            return false;
        }

        #region Event Handlers

        private async void HandleSendIconClicked(object sender, EventArgs e)
        {
            ExecuteCompleteAction();
        }

        private void HandleScan(object sender, EventArgs e)
        {
            ShpNum = model.ShipmentNumber;
            OrdNum = model.OrderNumber;
            // The numbers are saved first, because DisplaySearchBox replaces the model with one
            // built from them.
            DisplaySearchBox(this);
            model.ImplementSearchBar(model.ShipmentNumber.ToString(), model.OrderNumber.ToString(), btnClicked: true);
        }

        private void HandleAddIconClicked(object sender, EventArgs e)
        {
            currentApp.SearchBack = "1";
            // The modal page shares this page's model, so changes made there appear on this page.
            var displaySearch = new BatchShippingAddShipment(ExecuteCompleteAction)
            {
                BindingContext = this.model
            };
            // SearchBack is set on both the app and the add-product view model; CancelIconClicked
            // clears only the app value.
            currentApp.AddProductViewModel.SearchBack = "1";
            // The push is not awaited and runs without animation.
            Navigation.PushModalAsync(displaySearch, false);
        }

        private async void HandlePurgeIconClicked(object sender, EventArgs e)
        {
            // The dialog's result is not checked, so the reset happens whatever the user chose.
            await model.MessagePurge.Show(false, true);
            // A fresh view model replaces both the binding and the model field.
            BindingContext = model = new BatchShippingViewModel();
        }

        private void CancelIconClicked(object sender, EventArgs e)
        {
            // Rebuilds the model from the numbers last saved in ShpNum and OrdNum.
            DisplaySearchBox(this);
            currentApp.SearchBack = string.Empty;
        }
        #endregion
    }
}
