/*
 * A page for completing the work order that was opened on the consumption screen: the user picks a
 * completion date and time, and saving sends a status change through a view model created from
 * that work order number. Saving joins the date and time into one string and hands it to the view
 * model before calling ChangeStatus. It then shows the first returned error, or confirms the save
 * and pops back. An AggregateException shows a network alert only when one of its inner exceptions
 * is a PickingRemoteException.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common.Exceptions;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class ConsumptionStatusChange : HHStatusBarContentPage
    {
        private ConsumptionMainModuleViewModule modelCons;
        private StatusChangeViewModel statusModel;

        public ConsumptionStatusChange(ConsumptionMainModuleViewModule model)
        {
            InitializeComponent();
            modelCons = model;
            // The XAML bindings read from this view model, which is keyed by the consumption
            // model's work order number.
            statusModel = new StatusChangeViewModel(modelCons.WOnum);
            this.BindingContext = statusModel;
            this.saveIcon.Clicked += SaveIcon_Clicked;
            timePicker.PropertyChanged += TimePicker_PropertyChanged;
        }

        private void TimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var time = timePicker.Time;

        }

        private void OnTimePickerPropertyChanged()
        {
            var time = timePicker.Time;
        }

        async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The "yyyy-MM-dd" format gives a four-digit year and a two-digit month and day,
                // with dashes and no time part.
                String dt = completeDate.Date.ToString("yyyy-MM-dd");


                // A single space separates the date from the picker's time text, so CompleteDate
                // holds both in one string.
                dt = dt + " " + timePicker.TimeValue;

                // CompleteDate must be set before ChangeStatus runs, which is why this assignment
                // comes first.
                statusModel.CompleteDate = dt;

                statusModel.ChangeStatus();

                // ChangeStatus is not awaited, so its outcome is read from RootChangeStatus.errors
                // as soon as the call returns.
                if (statusModel.RootChangeStatus.errors.Count >0)
                {
                    //send message with error in case something fails during the request
                    await MessageBox.Show(statusModel.RootChangeStatus.errors.FirstOrDefault()._errorMsg, false, true);
                }
                else
                {
                    //send message when save is complete
                    await MessageBox.Show("Work Order successfully completed", false, true);
                    //Back to normal Consumption Page
                    await Navigation.PopAsync();
                }
            }
            catch (AggregateException agx)
            {
                //Check if Inner Exceptions is a Picking remote Exception and show Connectivity message.
                if (agx.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                }
            }
            catch (Exception ex)
            {
                await MessageBox.Show(ex.Message, false, true);
            }
        }
    }
}
