/*
 * Page for adding or editing a batch consumption entry that pairs a work order number with a
 * location chosen from a picker. The constructor builds the view model, fills the picker from
 * ItemsCust, and either loads the passed values for an edit (disabling input through Enabled) or
 * preselects the first location. Saving checks the work order and location, then inserts or
 * updates through the view model. On success it gives the list page a fresh view model and pops
 * back before showing the result message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchAddConsumption : HHStatusBarContentPage, IPermissionRequest<Common.UI.Interfaces.CameraPermission>
    {
        private BatchConsumptionViewModel ConsModel;
        /// <summary>
        /// True when the page opened for an edit; it sends the save down the UpdateWO path instead
        /// of the insert path.
        /// </summary>
        private bool Updated;
        /// <summary>
        /// Location held when the edit began; UpdateWO receives it with the new location.
        /// </summary>
        private string OldLocation = string.Empty;

        public BatchAddConsumption(string WO, string Loc, string subLoc, bool isEdited)
        {
            InitializeComponent();

            ConsModel = new BatchConsumptionViewModel();
            this.BindingContext = ConsModel;
            Updated = isEdited;

            // The picker is filled only when the view model's Items list is not empty.
            if (this.ConsModel.Items.Count > 0)
            {
                foreach (var i in this.ConsModel.ItemsCust)
                {
                    this.cboLoc.Items.Add(i.Loc);
                }
            }

            if (Updated)
            {
                this.ConsModel.WONumber = WO;
                this.ConsModel.Location = Loc;
                this.ConsModel.SubLoc = subLoc;
                // IndexOf returns -1 when the location is not in Items, which leaves no picker
                // selection, so saving keeps the view model's Location.
                this.cboLoc.SelectedIndex = this.ConsModel.Items.IndexOf(this.ConsModel.Location);
                this.ConsModel.Enabled = false;
                this.OldLocation = this.ConsModel.Location;
            }
            else if (this.ConsModel.Items.Count > 0)
            {
                // Preselecting the first entry gives Location a value, so the save check passes
                // without a manual pick.
                this.ConsModel.Location = this.cboLoc.Items[0].ToString();
                this.cboLoc.SelectedIndex = 0;
            }
            this.saveIcon.Clicked += BtnAdd_Clicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus is requested on the main thread 100 ms after the page appears.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(100);
                entryWorkOrdValue.Entry.Focus();
            });
        }

        private async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            await this.SetProcessingAsync(true);

            // WONumber goes through ToString, so both a null and an empty work order fail this
            // check.
            if (!string.IsNullOrEmpty(this.ConsModel.WONumber?.ToString()) && !string.IsNullOrEmpty(this.ConsModel.Location))
            {
                // When a picker item is selected, it is taken as the location at save time,
                // overriding whatever the view model held.
                if (this.cboLoc.SelectedIndex >= 0)
                    this.ConsModel.Location = this.cboLoc.Items[this.cboLoc.SelectedIndex];

                if (!Updated)
                {
                    if (await this.ConsModel.InsertWorkOrders())
                    {
                        await this.GoBack();
                        await MessageBox.Show(this.ConsModel.MessageInsert, false, true);
                    }
                    else
                    {
                        await MessageBox.Show(this.ConsModel.MessageInsert, false, true);
                    }
                }
                else
                {
                    bool valueToUpdate;
                    valueToUpdate = await this.ConsModel.UpdateWO(this.ConsModel.Location, this.OldLocation, this.ConsModel.WONumber);

                    if (valueToUpdate)
                    {
                        await this.GoBack();
                        await MessageBox.Show(this.ConsModel.MessageUpdate, false, true);
                    }
                    else
                    {
                        await MessageBox.Show(this.ConsModel.MessageUpdate, false, true);
                    }
                }
            }
            else
            {
                await MessageBox.Alert("Please enter a valid Work Order # and Location.", false, false, false, false);
            }
            await this.SetProcessingAsync(false);
        }

        private async Task GoBack()
        {
            var data = new BatchListConsumptionViewModel();
            // Relies on a BatchListConsumption page being on the navigation stack and replaces its
            // binding context with a new list view model.
            this.Navigation.NavigationStack.Where(row => row.GetType() == typeof(BatchListConsumption)).FirstOrDefault().BindingContext = data;
            await this.Navigation.PopAsync();
        }

        private void ClearValues()
        {
            entryWorkOrdValue.Text = string.Empty;
        }
    }
}
