/*
 * Frame that wraps a date picker, exposing its date and the picker itself; ShowDialog opens
 * nothing itself but raises an event that hands the picker to a subscriber.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class HHDatePicker : Frame
    {
        DatePicker picker;
        public event EventHandler OnPickerDialog;

        public DateTime Date
        {
            get
            {
                return datePicker.Date;
            }
				
            set
            { 
                var tempDate = datePicker.Date;
                datePicker.Date = value;
            }
        }

        public HHDatePicker()
        {
            InitializeComponent();
        }

        public DatePicker GetPicker()
        {
            return datePicker;
        }

        public void ShowDialog()
        {
            // Sender is the inner picker, not this frame.
            OnPickerDialog?.Invoke(datePicker, null);
        }
    }
}
