using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    // Time picker in a frame; ShowDialog asks the platform to open the picker, as HHDatePicker does.
    public class HHTimePicker : Frame
    {
        readonly TimePicker timePicker = new TimePicker();
        public event EventHandler OnPickerDialog;
        public string TimeValue { get; set; }
        public TimeSpan Time { get => timePicker.Time; set => timePicker.Time = value; }

        public HHTimePicker()
        {
            Content = timePicker;
            // The picked time is the time value sent; a tap on the frame opens the picker.
            timePicker.PropertyChanged += (s, e) => { if (e.PropertyName == TimePicker.TimeProperty.PropertyName) TimeValue = timePicker.Time.ToString(@"hh\:mm"); };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => timePicker.Focus()) });
        }

        public void ShowDialog()
        {
            OnPickerDialog?.Invoke(timePicker, null);
        }
    }
}
