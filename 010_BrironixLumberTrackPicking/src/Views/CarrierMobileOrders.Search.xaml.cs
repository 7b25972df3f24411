/*
 * Refreshes a list of shipment orders from a search button, a barcode scan or the Enter key in the
 * shipment number field. The search handler picks one of three data sources: a filtered query when
 * a shipment number is entered, a previously held model, or a newly built model. Whichever source
 * is used, non-empty results go to UpdateItemsSource and are followed by a message. Each handler
 * raises the processing state first and lowers it when done. The scan and Enter paths both end in
 * GetScannedValue.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.Exceptions;
using static Brironix.LumberTrack.Common.UI.Controls.MessageBox;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class CarrierMobileOrders : HHStatusBarContentPage
    {
        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Processing is raised inside the try, so the finally block lowers it even when
                // connectivity fails or an exception is caught.
                await SetProcessingAsync(true);
                if (await ValidateConnectivity())
                {
                    var filterModel = new CarrierAdvancedSearchViewModel();
                    var shipmentCollection = new ObservableCollection<ShipmentOrder>();
                    // The other filter fields (order, PO, status, carrier, location) are only used
                    // when a shipment number is present; otherwise they are ignored entirely.
                    if (!string.IsNullOrEmpty(ShpNum))
                    {
                        filterModel.ShipmentNum = ShpNum;
                        filterModel.OrderNum = OrderNum;
                        filterModel.CustomerPO = CustomerPO;
                        filterModel.Status = Status;
                        filterModel.Carrier = Carrier;
                        filterModel.Location = Loc;
                        await filterModel.GetRootForListView();
                        // The null-conditional makes a null collection compare false, so null and
                        // empty results both take the else branch.
                        if (filterModel.ShipmentOrders?.Count > 0)
                        {   
                            UpdateItemsSource(filterModel.ShipmentOrders);
                            await MessageBox.Show("Data successfully updated.");
                        }
                        else
                        {
                            // An empty collection is assigned and shown so rows from an earlier
                            // search do not stay on screen.
                            filterModel.ShipmentOrders = new ObservableCollection<ShipmentOrder>(); // Clear screen
                            UpdateItemsSource(filterModel.ShipmentOrders);
                            if (!string.IsNullOrEmpty(filterModel.RootMessage))
                                await MessageBox.Show(filterModel.RootMessage);
                        }                        
                    }
                    else
                    {
                        // A model kept from an earlier screen is reloaded with its own existing
                        // filter rather than the fields on this page.
                        if (this.CarrierModelBack != null) //Coming back from Selected Info Carrier
                        {
                            await this.CarrierModelBack.GetRootForListView();
                            if (this.CarrierModelBack.ShipmentOrders.Any())
                            {
                                UpdateItemsSource(this.CarrierModelBack.ShipmentOrders);
                                await MessageBox.Show("Data successfully updated.");
                            }
                            else if (!string.IsNullOrEmpty(this.CarrierModelBack.RootMessage))
                                await MessageBox.Show(this.CarrierModelBack.RootMessage);
                        }
                        else
                        {

                            // No load call is made here, so the list holds whatever the
                            // constructor populated.
                            carrierModel = new ViewModel.CarrierMobileOrdersViewModel();
                            if (carrierModel.ShipmentOrders.Any())
                            {
                                UpdateItemsSource(this.carrierModel.ShipmentOrders);
                                await MessageBox.Show("Data successfully updated.");
                            }
                            else if (!string.IsNullOrEmpty(this.carrierModel.ResultMessage))
                                await MessageBox.Show(this.carrierModel.ResultMessage);
                        }
                    }
                }
            }
            catch (AggregateException aex)
            {
                // Only aggregates containing a PickingRemoteException produce a network alert; any
                // other inner exceptions end with no message.
                if (aex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.",true);
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
        public async void OnScanResult(string e)
		{
            await SetProcessingAsync(true);
			try
			{   
				if (await ValidateConnectivity())
				{
                    // The scanned text is written into the shipment number entry before the lookup
                    // runs.
                    shipNumValue.Text = e;
					await GetScannedValue();                    
				}
			}
			finally
            {
				// The keepProcessing flag is cleared whether or not the lookup succeeded.
				keepProcessing = false;
                await SetProcessingAsync(false);
            }
		}

        /// <summary>
        /// Enter runs the same lookup as a scan but skips the connectivity check.
        /// </summary>
        private async void shipNumValue_Completed(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);
            await GetScannedValue();
            await SetProcessingAsync(false);
        }
    }

    
}
