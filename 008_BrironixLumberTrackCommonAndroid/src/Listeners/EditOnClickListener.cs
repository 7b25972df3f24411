/*
 * Opens an Android date picker dialog when an EditText is clicked, starting from the date in its
 * text, and drives the dialog from a remote or keyboard. Key presses move focus between the
 * dialog's number pickers and buttons, highlight the focused picker, step its value, or jump to a
 * value from typed characters shown in a toast. The working date is kept in dateVal and updated by
 * SetDateValue, which tells the month, day and year pickers apart by their maximum value.
 * Confirming raises DatePickedListener with the date, and OnDateSet writes it back to the EditText
 * as MM/dd/yyyy unless Back cancelled the dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Brironix.Velrodex.Common.Android.Lib;
using Java.Lang;
using Xamarin.Forms;
using Button = Android.Widget.Button;
using Color = Android.Graphics.Color;
using View = Android.Views.View;
namespace Brironix.LumberTrack.Common.Android.Listeners
{
    /// <summary>
    /// Attach an instance as the click listener of the EditText whose text it reads and writes.
    /// </summary>
    public class EditOnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private EditText editText;
        private DatePickerDialog pickerDialog;
        private global::Android.Widget.NumberPicker picker;
        private DateTime originalDatePickerDate;
        /// <summary>
        /// Working date edited by key handling; it is what confirmation reports.
        /// </summary>
        private DateTime dateVal;
        /// <summary>
        /// One-based month that SetDateValue uses when the month picker is active.
        /// </summary>
        private int month;
        /// <summary>
        /// Reused toast whose text is the typed buffer; its visibility decides whether typing
        /// continues the old buffer or starts a new one.
        /// </summary>
        private Toast bufferToast;
        private int maxYear;
        private List<string> ValuesList;
        /// <summary>
        /// Max and min of the last focused picker, captured when a non-Back key arrives with a
        /// NumberPicker focused.
        /// </summary>
        private int MaxValue;
        private int MinValue;
        /// <summary>
        /// Hex colour string from the app resources, parsed with Color.ParseColor to highlight the
        /// focused picker.
        /// </summary>
        private string color;
        /// <summary>
        /// Set by Back so OnDateSet leaves the text unchanged.
        /// </summary>
        private bool IsCanceled;
        private DateTime clickedDate;

        public EditOnClickListener(EditText view)
        {
            editText = view;
            // The text must parse as a date under the current culture, or Convert.ToDateTime
            // throws and no dialog is built.
            DateTime date = Convert.ToDateTime(editText.Text);
            // Android date pickers count months from zero, so March is passed as 2.
            pickerDialog = new DatePickerDialog(Forms.Context, new EventHandler<DatePickerDialog.DateSetEventArgs>(OnDateSet), date.Year, date.Month - 1, date.Day);
            originalDatePickerDate = Convert.ToDateTime(editText.Text);
            color = Xamarin.Forms.Application.Current.Resources["str-epiColor-blue-primary"].ToString();
            dateVal = originalDatePickerDate;
            pickerDialog.KeyPress += PickerDialog_KeyPress;
            pickerDialog.ShowEvent += PickerDialog_ShowEvent;
        }

        private void PickerDialog_ShowEvent(object sender, EventArgs e)
        {
            DatePickerDialog dialog = (DatePickerDialog)sender;
            AlertDialog myDialog = dialog;
            Button button2 = myDialog.GetButton((int)DialogButtonType.Positive);
            // ShowEvent fires on every show, so the handler is removed before it is added to keep
            // exactly one subscription.
            button2.Click -= EditOnClickListener_Click;
            button2.Click += EditOnClickListener_Click;
        }

        private void EditOnClickListener_Click(object sender, EventArgs e)
        {
            // Date drops the time of day from the picker value.
            dateVal = pickerDialog.DatePicker.DateTime.Date;
            // Listeners get a date with no time part; this handler does not write the EditText
            // itself.
            this.DatePickedListener?.Invoke(this, dateVal);
            pickerDialog.Dismiss();
        }

        public void OnClick(View v)
        {
            ShowPicker();
            View view = pickerDialog.CurrentFocus;
        }

        private void PickerDialog_KeyPress(object sender, DialogKeyEventArgs e)
        {
            View view = pickerDialog.CurrentFocus;
            // Saved so the focused view's background can be restored when focus leaves it.
            Color bufferColor = view?.DrawingCacheBackgroundColor ?? default(Color);
            if (view?.GetType() == typeof(global::Android.Widget.NumberPicker))
            {
                if (e.KeyCode != Keycode.Back)
                {
                    // The picker reference stays set after focus moves to a button, so later arrow
                    // keys still act on it.
                    picker = (global::Android.Widget.NumberPicker)pickerDialog.CurrentFocus;
                    view?.SetBackgroundColor(Color.ParseColor(color));
                    MaxValue = picker.MaxValue;
                    MinValue = picker.MinValue;
                }
            }

            if (e.KeyCode == Keycode.Back && e.Event.Action == KeyEventActions.Down)
            {
                // Back restores the picker to the date in the text and marks the dialog cancelled
                // before dismissing.
                pickerDialog.DatePicker.DateTime = Convert.ToDateTime(editText.Text);
                IsCanceled = true;
                pickerDialog.Dismiss();
            }
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
            {
                if (view?.GetType() == typeof(Button))
                {
                    Button b = (Button)view;
                    // The Cancel button is recognised as the dialog's negative button.
                    if (b.Equals(pickerDialog.GetButton((int)DialogButtonType.Negative)))
                    {
                        // Cancel via Enter resets the picker but does not set IsCanceled.
                        pickerDialog.DatePicker.DateTime = Convert.ToDateTime(editText.Text);
                        pickerDialog.Dismiss();
                    }
                    else
                    {
                        // Any other button commits dateVal to the picker, the text and the
                        // listeners.
                        pickerDialog.DatePicker.DateTime = dateVal;
                        pickerDialog.Dismiss();
                        editText.Text = dateVal.ToString("MM/dd/yyyy");
                        this.DatePickedListener?.Invoke(this, dateVal);
                    }

                }
                else
                {
                    view?.SetBackgroundColor(bufferColor);
                    var pckr = view as global::Android.Widget.NumberPicker;
                    // Enter on a picker clears its highlight and moves focus to the view below.
                    View nextView = view?.FocusSearch(FocusSearchDirection.Down);
                    nextView?.RequestFocus();
                }
            }
            //DOWN
            if (e.KeyCode == Keycode.DpadUp && e.Event.Action == KeyEventActions.Up && picker != null)
            {
                // Up lowers the value on key release; Down raises it on key press. Adding one
                // turns the zero-based month value into a month number.
                picker.Value = picker.Value - 1;
                month = picker.Value;
                month++;
                SetDateValue();
                picker?.RequestFocus();
            }
            //UP
            if (e.KeyCode == Keycode.DpadDown && e.Event.Action == KeyEventActions.Down && picker != null)
            {
                picker.Value = picker.Value + 1;
                month = picker.Value;
                month++;
                SetDateValue();
                picker?.RequestFocus();
            }

            //RIGHT
            if (e.KeyCode == Keycode.DpadRight && e.Event.Action == KeyEventActions.Down)
            {
                if (view?.GetType() == typeof(Button))
                {
                    View nextView = view?.FocusSearch(FocusSearchDirection.Right);
                    nextView?.RequestFocus();
                }
                else
                {
                    // Arrow keys between pickers move the highlight with the focus; buttons get
                    // focus only.
                    view?.SetBackgroundColor(bufferColor);
                    View nextView = view?.FocusSearch(FocusSearchDirection.Right);
                    nextView?.SetBackgroundColor(Color.ParseColor(color));
                    nextView?.RequestFocus();
                }
            }

            //LEFT
            if (e.KeyCode == Keycode.DpadLeft && e.Event.Action == KeyEventActions.Down)
            {
                if (view?.GetType() == typeof(Button))
                {
                    View nextView = view?.FocusSearch(FocusSearchDirection.Left);
                    nextView?.RequestFocus();
                }
                else
                {
                    view?.SetBackgroundColor(bufferColor);
                    View nextView = view?.FocusSearch(FocusSearchDirection.Left);
                    nextView?.SetBackgroundColor(Color.ParseColor(color));
                    nextView?.RequestFocus();
                }
            }
            string buffer = string.Empty;
            

            // Any other key, on release, is treated as type-ahead.
            if (e.KeyCode != Keycode.DpadLeft && e.KeyCode != Keycode.DpadRight &&
                e.KeyCode != Keycode.DpadDown && e.KeyCode != Keycode.DpadUp &&
                e.KeyCode != Keycode.Enter && e.KeyCode != Keycode.Back &&
                e.Event.Action == KeyEventActions.Up)
            {
                if (bufferToast != null)
                {
                    buffer = ((bufferToast.View as LinearLayout).GetChildAt(0) as TextView).Text;
                    // An expired toast means a new search, so the old text is discarded.
                    if ((bufferToast.View as LinearLayout).WindowVisibility != ViewStates.Visible)
                    {
                        buffer = string.Empty;
                    }
                    buffer += ((char)e.Event.GetUnicodeChar(e.Event.MetaState)).ToString();
                }
                else
                {
                    buffer = ((char)e.Event.GetUnicodeChar(e.Event.MetaState)).ToString();
                    bufferToast = Toast.MakeText(Forms.Context, buffer, ToastLength.Short);
                }
                // The toast is shown only when the buffer holds a letter or digit.
                if (!string.IsNullOrEmpty(System.Text.RegularExpressions.Regex.Replace(buffer.Trim(), "[^a-zA-Z0-9]", "")))
                {
                    bufferToast.SetText(buffer);
                    bufferToast.Show();
                }
                // Without a picker, typing only updates the toast.
                if (picker == null)
                {
                    return;
                }
                ValuesList = new List<string>();
                // Lists every picker value as text, for example "1" to "31" for the day picker.
                for (int i = picker.MinValue; i < picker.MaxValue + 1; i++)
                {
                    ValuesList.Add(i.ToString());
                }
                string[] Months = DateTimeFormatInfo.CurrentInfo.MonthNames;
                string selVal;
                int index;
                // First value starting with the buffer, ignoring case.
                selVal = ValuesList?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();
                if (selVal != null)
                {
                    index = ValuesList.ToList().IndexOf(selVal);
                }
                else
                {
                    // No match falls back to the current one-based month.
                    index = dateVal.Month;
                }
                // Month picker: month names of the current culture are matched instead; in
                // English, "ma" matches March, index 2, so month becomes 3.
                if (MaxValue == 11)
                {
                    selVal = Months?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();
                    if (selVal != null)
                    {
                        index = Months.ToList().IndexOf(selVal);
                        month = index + 1;
                    }
                    else
                    {
                        month = index;
                    }
                }
                else if (MaxValue == DateTime.DaysInMonth(dateVal.Year, dateVal.Month))
                {
                    selVal = ValuesList?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();
                    index = ValuesList.ToList().IndexOf(selVal) + 1;
                }
                else
                {
                    // Otherwise the picker is taken as the year picker and its maximum recorded,
                    // so the year value is parsed from the matched text below.
                    maxYear = picker.MaxValue;
                }
                if (!string.IsNullOrEmpty(selVal))
                {
                    // The year picker takes the matched value itself, for example "1990"; other
                    // pickers take the computed index.
                    if (MaxValue == maxYear)
                    {
                        picker.Value = int.Parse(selVal);
                        picker?.RequestFocus();
                    }
                    else
                    {
                        picker.Value = index;
                    }
                }
                // Runs even without a match, so dateVal follows the picker's current state.
                SetDateValue();
            }
        }
        internal void ShowPicker()
        {
            pickerDialog.Show();
        }

        private void SetDateValue()
        {
            // Month picker: the day is clamped to the new month's length, so 31 January 2023 with
            // month 2 becomes 28 February 2023; only this branch also updates the dialog's picker.
            if (picker.MaxValue == 11)
            {
                int day = 0;

                if (dateVal.Day > DateTime.DaysInMonth(dateVal.Year, month))
                {
                    day = DateTime.DaysInMonth(dateVal.Year, month);

                }
                else
                {
                    day = dateVal.Day;
                }
                dateVal = new DateTime(dateVal.Year, month, day);
                pickerDialog.DatePicker.DateTime = dateVal;
                return;
            }
            if (picker.MaxValue == DateTime.DaysInMonth(dateVal.Year, dateVal.Month))
            {
                // Day picker: the value is used as the day directly.
                dateVal = new DateTime(dateVal.Year, dateVal.Month, picker.Value);
                return;
            }
            if (picker.MaxValue == 2100)
            {
                // Year picker, identified by a maximum of 2100: 29 February 2024 moved to 2023
                // becomes 28 February, because the day is capped by DaysInMonth.
                dateVal = new DateTime(picker.Value, dateVal.Month, System.Math.Min(dateVal.Day, DateTime.DaysInMonth(picker.Value, dateVal.Month)));
            }
        }
        /// <summary>
        /// Raised with the chosen date when the positive button is clicked or Enter is pressed on a
        /// non-Cancel button.
        /// </summary>
        public event EventHandler<DateTime> DatePickedListener;
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Once Back has set IsCanceled, the dialog's date callback no longer writes the text.
            if (!IsCanceled)
            {
                editText.Text = e.Date.ToString("MM/dd/yyyy");
            }
        }
    }
}
