/*
 * Shows a picker of shipment statuses for one picking shipment, preselects the status the server
 * reports, and lets the user save a new status with the dates that status needs. The constructor
 * loads the status options and the current status and dates, and then attaches the event handlers.
 * The shared statusValue field and the stored date fields decide which date pickers appear and
 * what they start with. Saving checks Wi-Fi first, then sends only the dates that match the chosen
 * status code.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.ViewModel;

using Brironix.LumberTrack.Picking.Model;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingChangeStatusPage : HHStatusBarContentPage
    {
        /// <summary>
        /// Supplies the status options, the date label texts and the ChangeStatus call that saves
        /// the change.
        /// </summary>
        PickingChangeStatusViewModel model;
        /// <summary>
        /// Option code of the selected status, such as "P", "R", "O" or "D". It stays null if the
        /// status lookup returned errors.
        /// </summary>
        String statusValue;

        MobilePickingItemsViewModel shpModel;
        /// <summary>
        /// The four date fields hold the raw values from the status response. ShowDatePickers
        /// converts each with Convert.ToDateTime, and a null value becomes today's date.
        /// </summary>
        object PickedDate;
        object ReadyDate;
        object ShipDate;
        object ArrivaldDate;
        Session session;

        public int ShipmentNumber { get; set; }
        /// <summary>
        /// Description of the shipment's current status, found by matching the server's status code
        /// against StatusList.
        /// </summary>
        private string strDesc = string.Empty;

        public PickingChangeStatusPage(MobilePickingItemsViewModel shpModelPicking)
        {
            // The session comes from the running App and is used later only for its Wi-Fi flag.
            App app = (App)Application.Current;
            session = (Session)app.Session;
            
            shpModel = shpModelPicking;
            
            // Throws if the shipment number on the picking model is not a valid integer.
            ShipmentNumber = int.Parse(shpModel.ShipmentNumber);
            model = new PickingChangeStatusViewModel(ShipmentNumber);
            // The named controls such as cboStatus exist only after InitializeComponent, so they
            // are filled after this call.
            InitializeComponent();
            BindingContext = model;
            foreach (StatusOptions s in model.StatusList)
            {
                cboStatus.Items.Add(s.Description);
            }
            
            PickingGetShpStatusViewModel getStatusModel = new PickingGetShpStatusViewModel(ShipmentNumber);
            if (getStatusModel.RootStatus.errors.Count == 0)
            {
                // Only the first shipment in the status response is read; an empty Shipment array
                // throws here, and a status code missing from StatusList leaves strDesc empty.
                var t = model.StatusList.Where(x => x.Option == getStatusModel.RootStatus.Shipments.Shipment[0].shpStatus);
                strDesc = t.FirstOrDefault()?.Description ?? string.Empty;

                PickedDate = getStatusModel.RootStatus.Shipments.Shipment[0].pickedDate;
                ReadyDate = getStatusModel.RootStatus.Shipments.Shipment[0].readyDate;
                ShipDate = getStatusModel.RootStatus.Shipments.Shipment[0].shipDate;
                ArrivaldDate = getStatusModel.RootStatus.Shipments.Shipment[0].arrDate;

                // IndexOf returns -1 when strDesc is not among the picker items, and the first
                // option is selected then. Items were filled from
                // StatusList in the same order, so an index here also indexes StatusList.
                cboStatus.SelectedIndex = Math.Max(cboStatus.Items.IndexOf(strDesc), 0);

                // Sets statusValue before ShowDatePickers reads it.
                statusValue = model.StatusList[cboStatus.SelectedIndex].Option;

                // Both date controls get a PropertyChanged handler, but only when the status
                // lookup succeeded.
                reqDate.PropertyChanged += ReqDate_PropertyChanged;
                reqShpDate.PropertyChanged += ReqShpDate_PropertyChanged;

                ShowDatePickers();
            }
            else
            {
                // With a failed lookup no dates are loaded and statusValue stays null, so
                // date-picker visibility is left as the markup sets it.
                cboStatus.SelectedIndex = 0;
            }

            // These handlers are attached after the first selection is set, so setting
            // SelectedIndex above does not run CboStatus_SelectedIndexChanged.
            cboStatus.SelectedIndexChanged += CboStatus_SelectedIndexChanged;
            saveIcon.Clicked += SaveIcon_Clicked;
        }


        private void ReqShpDate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            String data = reqShpDate.Date.ToString();
        }

        private void ReqDate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            String data = reqDate.Date.ToString();
        }

        /// <summary>
        /// Returns the stored ReadyDate when the loaded status is "Ready", PickedDate when it is
        /// "Picked", and null for any other status.
        /// </summary>
        private object GetPreviousValue()
        {

            object backValue = null;

            if (strDesc == "Ready")
            {
                backValue = ReadyDate;
            }
            else if (strDesc == "Picked")
            {
                backValue = PickedDate;
            }

            return backValue;

        }

        private void CboStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Picker items and StatusList share the same order, so the selected index maps
            // straight to an option code.
            statusValue = model.StatusList[cboStatus.SelectedIndex].Option;
            if (statusValue == "P")
            {
                model.DateText = "Picked Date:";
                DatePickerGrid.IsVisible = true;
                DatePickerGridShp.IsVisible = false;
                
            } 
            else if (statusValue == "R")
            {
                model.DateText = "Ready Date:";
                DatePickerGrid.IsVisible = true;
                DatePickerGridShp.IsVisible = false;
            }
            else if (statusValue == "O" || statusValue == "D")
            {
                model.DateShipText="Arrival Date:";
                model.DateText = "Ship Date:";
                DatePickerGridShp.IsVisible = true;
                DatePickerGrid.IsVisible = true;
            } 
            else
            {
                DatePickerGrid.IsVisible = false;
                DatePickerGridShp.IsVisible = false;
            }

            // ShowDatePickers sets the same labels and visibility again and also reloads the
            // stored dates. Switching status therefore replaces any date the user edited with the
            // stored date or today.
            ShowDatePickers();

        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            try
            {

                // Marks the page busy. The finally block clears this on every path, including
                // errors and a failed connectivity check.
                await SetProcessingAsync(true);

                
                bool isConnectivityValid = await ValidateConnectivity();

                // When there is no Wi-Fi, ValidateConnectivity has already shown an alert, and the
                // status is not saved.
                if (isConnectivityValid)
                {

                    statusValue = model.StatusList[cboStatus.SelectedIndex].Option;

                    var lstOrder = shpModel.CustResult1.Where(x => x.shpNum == ShipmentNumber && x.orderNumber == shpModel.OrdNum.ToString());


                    // Each status sends only its own dates to ChangeStatus. For example, "R"
                    // passes reqDate in the fourth argument, and "O" or "D" pass reqDate as the
                    // ship date and reqShpDate as the arrival date. Any other status sends no
                    // dates.
                    if (statusValue == "P")
                    {
                        await model.ChangeStatus(ShipmentNumber, statusValue, reqDate.Date, null, null, null, false);
                    }
                    else if (statusValue == "R")
                    {
                        await model.ChangeStatus(ShipmentNumber, statusValue, null, reqDate.Date, null, null, false);
                    }
                    else if (statusValue == "O" || statusValue == "D")
                    {
                        await model.ChangeStatus(ShipmentNumber, statusValue, null, null, reqDate.Date, reqShpDate.Date, false);
                    }
                    else
                    {
                        await model.ChangeStatus(ShipmentNumber, statusValue, null, null, null, null, false);
                    }
                    

                    // Shows whatever result message ChangeStatus left on the view model.
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(model.ChangeStatusMessage);

                }

            }
            catch (AggregateException ex)
            {
                // An AggregateException that wraps a PickingRemoteException is shown as a network
                // problem. Any other aggregate shows its own message.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.");
                }
                else
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(ex.Message);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Chooses labels, visibility and starting dates from statusValue. "P" and "R" show one
        /// picker, "O" and "D" show both, and any other code hides both.
        /// </summary>
        private void ShowDatePickers()
        {
            if (statusValue == "P")
            {
                model.DateText = "Picked Date:";
                DatePickerGrid.IsVisible = true;
                DatePickerGridShp.IsVisible = false;
                if (PickedDate != null)
                {
                    // Convert.ToDateTime throws if the stored value cannot be read as a date.
                    reqDate.Date = Convert.ToDateTime(PickedDate);
                }
                else
                {
                    reqDate.Date = DateTime.Today;
                }
                
            }
            else if (statusValue == "R")
            {
                model.DateText = "Ready Date:";
                DatePickerGrid.IsVisible = true;
                DatePickerGridShp.IsVisible = false;
                if (ReadyDate != null)
                {
                    reqDate.Date = Convert.ToDateTime(ReadyDate);
                }
                else
                {
                    reqDate.Date = DateTime.Today;
                }
            }
            else if (statusValue == "O" || statusValue == "D")
            {
                // For shipped and delivered statuses, reqDate holds the ship date and reqShpDate
                // holds the arrival date.
                model.DateShipText = "Arrival Date:";
                model.DateText = "Ship Date:";
                DatePickerGridShp.IsVisible = true;
                DatePickerGrid.IsVisible = true;
                if (ShipDate != null)
                {
                    reqDate.Date = Convert.ToDateTime(ShipDate);
                }
                else
                {
                    reqDate.Date = DateTime.Today;
                }

                if (ArrivaldDate != null) {
                    reqShpDate.Date = Convert.ToDateTime(ArrivaldDate);
                }
                else
                {
                    reqShpDate.Date = DateTime.Today;
                }

                
            }
            else
            {
                DatePickerGrid.IsVisible = false;
                DatePickerGridShp.IsVisible = false;
            }
        }

        

        private void GetDatePicker()
        {
            DatePickerGrid.IsVisible = true;
        }

        /// <summary>
        /// Checks the session's Wi-Fi flag on a thread-pool task. When the flag is false it awaits
        /// an alert and then returns false.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                bool IsConnectivityValid = false;

                if (session.IsWifiConnected)
                {
                    IsConnectivityValid = true;
                }
                else
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Alert("Please, verify your Network Connection.");
                }

                return IsConnectivityValid;
            });
        }
    }
}
