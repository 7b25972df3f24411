/*
 * Opens a 12-hour TimePickerDialog when its EditText is clicked, writes the chosen time into the
 * EditText as "hh:mm AM" or "hh:mm PM", and raises TimePickedListener with that text. A KeyPress
 * handler lets a hardware keyboard or D-pad drive the dialog: left and right move focus and the
 * highlight, up and down step the focused NumberPicker, Enter confirms or cancels, Back resets,
 * and other keys build a type-ahead buffer shown in a toast. The hour, minute and AM/PM spinners
 * are told apart only by their MaxValue (12, 59 and 1). SetDateValue stores each spinner's value
 * in timeVal or dayFormat, and Enter reads those two fields.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Dialog = Android.App.Dialog;

namespace Brironix.LumberTrack.Common.Android.Listeners
{
  

    public class EditOnClickTimePickerListener : Java.Lang.Object, View.IOnClickListener, IJavaObject, IDisposable, IJavaPeerable
    {
        #region NoFring
        private EditText editText;
        private TimePickerDialog pickerDialog;
        private NumberPicker picker;
        private TimeSpan originalTimeValue;
        private TimeSpan timeVal;
        private Toast bufferToast;
        private string[] Values;
        private List<string> ValuesList;
        private int MaxValue;
        private int MinValue;
        private List<string> MeridianValues;
        private string color;
        bool IsCanceled;

        private string dayFormat = "AM";

        public event EventHandler<string> TimePickedListener;

        public EditOnClickTimePickerListener(EditText view)
        {
            this.editText = view;
            // DateTime.Today is midnight, so Hour and Minute are both 0 and the dialog and timeVal
            // start at 00:00.
            DateTime now = System.DateTime.Today;

            // The last argument turns off 24-hour view, which gives the dialog its AM/PM spinner.
            pickerDialog = new TimePickerDialog(Xamarin.Forms.Forms.Context, OnTimeSet, now.Hour, now.Minute, false);
            timeVal = new TimeSpan(now.Hour, now.Minute, 0);
            originalTimeValue = new TimeSpan(12, 0, 0);
            // The highlight color is read once here and parsed again on each use to paint the
            // focused spinner.
            color = Xamarin.Forms.Application.Current.Resources["epiColor-blue-primary"].ToString();
            pickerDialog.KeyPress += PickerDialog_KeyPress;
        }

        private void PickerDialog_KeyPress(object sender, DialogKeyEventArgs e)
        {
            View focusView = pickerDialog.CurrentFocus;
            // With no focused view the saved background color is the default value.
            global::Android.Graphics.Color bfcolor = focusView != null ? focusView.DrawingCacheBackgroundColor : default(global::Android.Graphics.Color);
            // picker is set only while a NumberPicker has focus and is never cleared, so later
            // keys act on the spinner that was focused last.
            if (focusView?.GetType() == typeof(global::Android.Widget.NumberPicker))
            {
                picker = (NumberPicker)pickerDialog.CurrentFocus;
                focusView?.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(color));
                MaxValue = picker.MaxValue;
                MinValue = picker.MinValue;
            }
            // Back resets the field to "12:00 AM" (hour 12 in "hh" format) and closes the dialog
            // without raising TimePickedListener.
            if (e.KeyCode == Keycode.Back && e.Event.Action == KeyEventActions.Down)
            {
                var defaultTime = new DateTime(1, 1, 1, 12, 0, 0);
                editText.Text = defaultTime.ToString("hh:mm") + " AM";
                IsCanceled = true;
                pickerDialog.Dismiss();
            }
            // On Enter, a focused button either cancels or commits. From a spinner, Enter only
            // moves focus one view to the right.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
            {
                if (focusView?.GetType() == typeof(global::Android.Widget.Button))
                {
                    // The Cancel button is recognised as the dialog's negative button.
                    if (focusView.Equals(pickerDialog.GetButton((int)DialogButtonType.Negative)))
                    {
                        pickerDialog.Dismiss();
                        var defaultTime = new DateTime(1, 1, 1, 12, 0, 0);
                        editText.Text = defaultTime.ToString("hh:mm") + " AM";
                    }
                    else
                    {
                        pickerDialog.Dismiss();
                        // Builds the text from the key-driven state, not from the dialog's
                        // callback; for example timeVal 7:05 with dayFormat "PM" gives "07:05 PM".
                        var str = new DateTime(1, 1, 1,timeVal.Hours, timeVal.Minutes, 0);
                        editText.Text = str.ToString("hh:mm") + " " + dayFormat;
                        TimePickedListener?.Invoke(this, editText.Text);
                    }
                }
                else
                {
                    View focus = focusView?.FocusSearch(FocusSearchDirection.Right);
                    focus?.RequestFocus();
                }

            }
            // Up acts on key release and Down on key press, so each press changes the value by
            // exactly one.
            if (e.KeyCode == Keycode.DpadUp && e.Event.Action == KeyEventActions.Up && picker != null)
            {
                picker.Value = picker.Value - 1;
                SetDateValue();
                picker?.RequestFocus();
            }
            if (e.KeyCode == Keycode.DpadDown && e.Event.Action == KeyEventActions.Down && picker != null)
            {

                picker.Value = picker.Value + 1;
                picker?.RequestFocus();
                SetDateValue();
            }
            if (e.KeyCode == Keycode.DpadRight && e.Event.Action == KeyEventActions.Down)
            {
                if (focusView?.GetType() == typeof(global::Android.Widget.Button))
                {
                    View focus = focusView.FocusSearch(FocusSearchDirection.Right);
                    focus?.RequestFocus();
                }
                else
                {
                    // Restores the leaving spinner's saved background before painting the next
                    // view, so only one view is highlighted at a time.
                    focusView?.SetBackgroundColor(bfcolor);
                    View focus = focusView?.FocusSearch(FocusSearchDirection.Right);
                    focus?.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(color));
                    focus?.RequestFocus();
                }
            }
            if (e.KeyCode == Keycode.DpadLeft && e.Event.Action == KeyEventActions.Down)
            {
                if (focusView?.GetType() == typeof(global::Android.Widget.Button))
                {
                    View focus = focusView.FocusSearch(FocusSearchDirection.Left);
                    focus?.RequestFocus();
                }
                else
                {
                    focusView?.SetBackgroundColor(bfcolor);
                    View focus = focusView?.FocusSearch(FocusSearchDirection.Left);
                    focus?.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(color));
                    focus?.RequestFocus();
                }
            }
            string buffer = string.Empty;
            // Any other key is handled on release as type-ahead.
            if (e.KeyCode != Keycode.DpadLeft && e.KeyCode != Keycode.DpadRight
                    && e.KeyCode != Keycode.DpadDown && e.KeyCode != Keycode.DpadUp
                    && e.KeyCode != Keycode.Enter && e.KeyCode != Keycode.Back
                    && e.Event.Action == KeyEventActions.Up)
            {
                if (bufferToast != null)
                {
                    // The buffer continues only while the toast is still visible; if it is hidden,
                    // typing starts over. For example, quickly typing "1" then "0" gives "10".
                    buffer = ((bufferToast.View as global::Android.Widget.LinearLayout).GetChildAt(0) as global::Android.Widget.TextView).Text;
                    if ((bufferToast.View as global::Android.Widget.LinearLayout).WindowVisibility != global::Android.Views.ViewStates.Visible)
                        buffer = string.Empty;
                    buffer += ((char)e.Event.GetUnicodeChar(e.Event.MetaState)).ToString();
                }
                else
                {
                    buffer = ((char)e.Event.GetUnicodeChar(e.Event.MetaState)).ToString();
                    bufferToast = global::Android.Widget.Toast.MakeText(Xamarin.Forms.Forms.Context, buffer, global::Android.Widget.ToastLength.Long);
                }
                // The toast appears only when the buffer holds at least one letter or digit.
                if (!string.IsNullOrEmpty(System.Text.RegularExpressions.Regex.Replace((buffer.Trim()), @"[^a-zA-Z0-9]", "")))
                {
                    bufferToast.SetText(buffer);
                    bufferToast.Show();
                }
                if (picker == null)
                {
                    // Nothing is matched until a spinner has had focus.
                    return;
                }
                ValuesList = new List<string>();
                // Lists every value the spinner allows as text; the hour spinner gives "1" through
                // "12".
                for (int i = picker.MinValue; i < picker.MaxValue + 1; i++)
                {
                    ValuesList.Add(Convert.ToString(i));
                }

                // Takes the first prefix match, so "1" on the hour spinner picks "1" rather than
                // "10".
                var matchVal = ValuesList.Where(w => w.ToUpper().StartsWith(buffer.ToUpper()))?.FirstOrDefault();
                int place = ((IEnumerable<string>)ValuesList).ToList().IndexOf(matchVal);
                // MaxValue comes from the spinner focused last. A value of 1 means the AM/PM
                // spinner, so "p" matches "PM" at index 1.
                if (MaxValue == 1)
                {
                    MeridianValues = new List<string>();
                    MeridianValues.Add("AM");
                    MeridianValues.Add("PM");
                    matchVal = MeridianValues.Where(w => w.ToUpper().StartsWith(buffer.ToUpper()))?.FirstOrDefault();
                    place = ((IEnumerable<string>)MeridianValues).ToList().IndexOf(matchVal);
                }
                if (MaxValue == 12)
                {
                    // The hour list starts at 1, so the index is one less than the value; "9" is
                    // at index 8 and becomes 9.
                    place = ((IEnumerable<string>)ValuesList).ToList().IndexOf(matchVal) + 1;
                }
                if (!string.IsNullOrEmpty(matchVal))
                {
                    // With no match the spinner keeps its value. For minutes, index and value are
                    // equal because the list starts at 0.
                    picker.Value = place;
                }
                SetDateValue();
                
            }
        }
        #endregion
        public void OnClick(View v)
        {

            ShowPicker();
            View focusView = pickerDialog.CurrentFocus;
            

        }

        /// <summary>
        /// Runs when the dialog's own confirm path reports a time. HourOfDay is 0 to 23; 14:05
        /// becomes "02:05 PM".
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {

            DateTime now = new DateTime(1, 1, 1, e.HourOfDay, e.Minute, 0);
            dayFormat = e.HourOfDay < 12 ? "AM" : "PM";
            this.editText.Text = now.ToString("hh:mm") + " " + dayFormat;
            TimePickedListener?.Invoke(this, this.editText.Text);
        }

        internal void ShowPicker()
        {
            pickerDialog.Show();
        }

        /// <summary>
        /// Changes only the part that matches the focused spinner. For example, timeVal 00:00 with
        /// the hour spinner at 7 becomes 07:00, and the minutes stay as they were.
        /// </summary>
        private void SetDateValue()
        {
            if (picker.MaxValue == 12)
            {
                timeVal = new TimeSpan(picker.Value, timeVal.Minutes, 0);
            }

            else if (picker.MaxValue == 59)
            {
                timeVal = new TimeSpan(timeVal.Hours, picker.Value, 0);
            }
            else if (picker.MaxValue == 1)
            {
                if (picker.Value == 0)
                    dayFormat = "AM";
                else
                    dayFormat = "PM";
            }
        }

    }
}
