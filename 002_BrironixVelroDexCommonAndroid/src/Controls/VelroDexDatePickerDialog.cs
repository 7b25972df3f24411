using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Listeners;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;
using View = Android.Views.View;
using Android.Views;
using static Brironix.VelroDex.Common.Android.Controls.VelroDexDatePickerDialog;
using Android.Views.InputMethods;
using Brironix.VelroDex.Common.UI;

namespace Brironix.VelroDex.Common.Android.Controls
{
    /// <summary>
    /// Custom implementation of an Android DatePickerDialog
    /// </summary>
    public class VelroDexDatePickerDialog : DatePickerDialog
    {
        /// <summary>
        /// The id of the native day number picker (DatePicker component)
        /// </summary>
        readonly int idDayNumberPicker = Resources.System.GetIdentifier("day", "id", "android");

        /// <summary>
        /// The id of the native month number picker (DatePicker component)
        /// </summary>
        readonly int idMonthNumberPicker = Resources.System.GetIdentifier("month", "id", "android");

        /// <summary>
        /// The id of the native year number picker (DatePicker component)
        /// </summary>
        readonly int idYearNumberPicker = Resources.System.GetIdentifier("year", "id", "android");

        /// <summary>
        /// System id of the LinearLayout holding the day, month and year spinners; its children are
        /// reordered by country.
        /// </summary>
        readonly int idLayout = Resources.System.GetIdentifier("pickers", "id", "android");

        private bool isInTouchMode = true;
        /// <summary>
        /// month is 1-based (1 to 12), while the native DatePicker uses 0 to 11; every hand-off
        /// converts with -1 or +1.
        /// </summary>
        private int day, month, year;

        private List<string> dayValues;
        private List<string> yearValues;
        private List<VelroDexNumberPicker> btPickers = new List<VelroDexNumberPicker>();

        private VelroDexNumberPicker dayPicker;

        private Toast bufferToast;

        private Xamarin.Forms.DatePicker Picker;
        private global::Android.Widget.DatePicker InternalDatePicker;

        public event EventHandler<EventArgs> CancelVelrodexDatePickerDialogEvent;
        public event EventHandler<EventArgs> Done;

        private event EventHandler<DateChangedEventArgs> DayChanged;
        private event EventHandler<DateChangedEventArgs> MonthChanged;
        private event EventHandler<DateChangedEventArgs> YearChanged;
        private event EventHandler<CharacterTypedEventArgs> CharacterTyped;
        private event EventHandler<EventArgs> KeyboardActivated;

        /// <summary>
        /// Gets the date picker.
        /// </summary>
        /// <value>
        /// The date picker.
        /// </value>
        public override global::Android.Widget.DatePicker DatePicker
        {
            get
            {

                // The picker is built lazily once. The constructor reads this property before its
                // own fields are set, so day, month and year are still 0 on that first build.
                if (InternalDatePicker == null)
                {
                    // Only when the platform shows a calendar is a spinner picker built and set as
                    // the dialog view, so keyboard entry and field ordering are possible.
                    if (!base.DatePicker.SpinnersShown)
                    {
                        var picker = CreateNativePicker();
                        this.SetView(picker);
                        InternalDatePicker = picker;
                    }
                    else
                    {
                        InternalDatePicker = base.DatePicker;
                    }
                }

                return InternalDatePicker;
            }
        }

        /// <summary>
        /// Creates the native picker.
        /// </summary>
        /// <returns></returns>
        private global::Android.Widget.DatePicker CreateNativePicker()
        {
            var countryCode = ApplicationExtensions.ToVelroDexApplication<VelroDexApplication>(Xamarin.Forms.Application.Current).AdvancedOptions.CountryCode;

            var datePicker = new global::Android.Widget.DatePicker(base.Context)
            {
                SpinnersShown = true,
                CalendarViewShown = false
            };

            // Init takes a 0-based month, for example March as month 3 is passed as 2.
            datePicker.Init(year, month - 1, day, this);

            // Get the day/month/year fields LinearLayout based on their ID
            var dayPickerFromNative = datePicker.FindViewById(idDayNumberPicker);
            var monthPickerFromNative = datePicker.FindViewById(idMonthNumberPicker);
            var yearPickerFromNative = datePicker.FindViewById(idYearNumberPicker);
            var datePickerLayout = (LinearLayout)datePicker.FindViewById(idLayout);
            // Remove all child views from the parent LayoutView
            datePickerLayout.RemoveAllViews();
            switch (countryCode)
            {
                case 0:
                case 2:
                case 3:
                    // Add Month child first and then the Day child. It will show the month followed by the day
                    datePickerLayout.AddView(monthPickerFromNative);
                    datePickerLayout.AddView(dayPickerFromNative);
                    break;
                default:
                    // Add Day child first and then the Month child. It will show the day followed by the month
                    datePickerLayout.AddView(dayPickerFromNative);
                    datePickerLayout.AddView(monthPickerFromNative);
                    break;
            }

            datePickerLayout.AddView(yearPickerFromNative);

            return datePicker;
        }

        public VelroDexDatePickerDialog(Context context, EventHandler<DatePickerDialog.DateSetEventArgs> dateSet, Xamarin.Forms.DatePicker datePicker) : base(context, dateSet, datePicker.Date.Year, datePicker.Date.Month - 1, datePicker.Date.Day)
        {
            Picker = datePicker;
            day = datePicker.Date.Day;
            month = datePicker.Date.Month;
            year = datePicker.Date.Year;

            // The NumberPickers must be found before the events below are attached, because
            // InitializateVelrodexPickers fills dayValues, yearValues and dayPicker.
            var pickers = AndroidExtensions.FindNativeDescendantsByType(this.DatePicker, typeof(global::Android.Widget.NumberPicker));
            this.InitializateVelrodexPickers(context, pickers);

            //Attach events
            this.DayChanged += OnDayChanged;
            this.MonthChanged += OnMonthChanged;
            this.YearChanged += OnYearChanged;
            this.CharacterTyped += OnCharacterTyped;
            this.KeyboardActivated += OnKeyBoardActivated;
            this.CancelVelrodexDatePickerDialogEvent += OnCancel;
            this.CancelEvent += OnCancel;
            this.Done += OnDone;


            //Assign custom OnKeyListener
            var datePickerKeyListener = new DatePickerDialogKeyListener(
                idDayNumberPicker, idMonthNumberPicker, idYearNumberPicker,
                KeyboardActivated, DayChanged, MonthChanged, YearChanged, CharacterTyped,
                CancelVelrodexDatePickerDialogEvent, Done);

            this.SetOnKeyListener(datePickerKeyListener);

            // OK and Cancel replace the default buttons; OK writes the tracked date back to the
            // Forms picker.
            this.SetButton("OK", this.OnDone);
            this.SetButton2("Cancel", this.OnCancel);

            SetTitle();
        }

        /// <summary>
        /// This functions adds all the keyboard handling functionality to the VelroDexNumberPickers, extracting the value lists.
        /// To add keyboard functionality you need to setup the VelroDexNumberPickers in this function, allowing you to query them at runtime.
        /// </summary>
        /// <param name="pickers"></param>
        private void InitializateVelrodexPickers(Context context, IEnumerable<View> pickers)
        {
            // Only the day and year pickers keep value lists; the month picker is matched by the
            // month names instead.
            foreach (NumberPicker pickerNative in pickers)
            {
                var btp = new VelroDexNumberPicker(context, pickerNative, !IsInTouchMode);
                btp.NumberPickerTouch += this.OnPickerTouch;
                btp.ValueChanged += this.OnVelrodexPickerValueChanged;

                if (pickerNative.Id == idDayNumberPicker)
                {
                    dayValues = GetValueListFromNumberPicker(pickerNative);
                    dayPicker = btp;
                }
                else if (pickerNative.Id == idYearNumberPicker)
                {
                    yearValues = GetValueListFromNumberPicker(pickerNative);
                }

                btPickers.Add(btp);
            }
        }

        public bool IsInTouchMode
        {
            get { return this.isInTouchMode; }
        }

        /// <summary>
        /// This function makes possible to toggle 'UI mode' between 'touchMode' and 'notTouchmode'
        /// </summary>
        /// <param name="setOnTouchMode"></param>
        private void SetInputMode(bool setOnTouchMode)
        {
            // The mode is switched only on a real change, so focus is not repeatedly cleared and
            // requested.
            if (this.IsInTouchMode != setOnTouchMode)
            { 
                foreach (VelroDexNumberPicker picker in btPickers)
                {
                    picker.ColoredWhenFocused = !setOnTouchMode;
                }

                this.isInTouchMode = setOnTouchMode;

                //Changing between modes, will set input focus to the dialog window to request keyboard focus again
                if (setOnTouchMode == false)
                {
                    View currentFocus = this.CurrentFocus;
                    currentFocus.ClearFocus();
                    currentFocus.RequestFocus();
                }
            }
        }

        private void OnKeyBoardActivated(object sender, EventArgs e)
        {
            this.SetInputMode(false);
        }

        /// <summary>
        /// Makes queries on a NumberPicker's values list to get the "typed" location on the
        /// value list
        /// </summary>
        /// <param name="currentFocusOn">Current focus.</param>
        private void QueryTypedValues(string buffer, global::Android.Widget.NumberPicker currentFocusPicker, CurrentFocus currentFocusOn)
        {
            var selectedValue = "";
            var iPos = -1;


            var oldValue = currentFocusPicker.Value;
            var newValue = 0;
            // Typed text is matched by prefix, ignoring case; the first match wins, so typing "J"
            // picks the first month in the list that starts with J.
            switch (currentFocusOn)
            {
                case Listeners.CurrentFocus.MonthPicker:
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning disable Android1002 // CultureInfo.CurrentCulture.DateTimeFormat should be retrieved once
                    var monthValues = DateTimeFormatInfo.CurrentInfo.MonthNames;
#pragma warning restore Android1002 // CultureInfo.CurrentCulture.DateTimeFormat should be retrieved once
#pragma warning restore CS0618 // Type or member is obsolete
                    selectedValue = monthValues?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();

                    // If no month name matches, IndexOf returns -1 and the method returns below
                    // without changing anything.
                    iPos = monthValues.ToList().IndexOf(selectedValue);
                    
                    // Month values are moved to 1-based numbers for the event; the native picker
                    // keeps iPos as 0-based.
                    oldValue += 1;
                    newValue = iPos + 1;
                    break;

                case Listeners.CurrentFocus.DayPicker:
                    selectedValue = dayValues?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();

                    if (!string.IsNullOrEmpty(selectedValue))
                    {
                        // Day values start at "1", so list index + 1 is the day number, for
                        // example "12" at index 11 gives 12.
                        iPos = dayValues.ToList().IndexOf(selectedValue) + 1;
                        newValue = iPos;
                    }


                    break;

                case Listeners.CurrentFocus.YearPicker:
                    selectedValue = yearValues?.Where(w => w.ToUpper().StartsWith(buffer.ToUpper())).FirstOrDefault();


                    // Year values are the year numbers themselves, so the parsed text is both the
                    // event value and the picker value.
                    if (!string.IsNullOrEmpty(selectedValue) && int.TryParse(selectedValue, out iPos))
                    {
                        newValue = iPos;
                    }
                    break;
            }

            if (iPos == -1)
                return;

            // The event runs before the picker value is set, so the title and the day range are
            // updated from the typed value.
            this.InvokeDateChangingEvent(currentFocusOn, currentFocusPicker, oldValue, newValue);
            currentFocusPicker.Value = iPos;
            
        }

        private void InvokeDateChangingEvent(CurrentFocus currentFocusOn, NumberPicker currentFocusPicker, int currentValue, int newValue)
        {
            DateChangedEventArgs args = new DateChangedEventArgs(currentValue, newValue);

            switch (currentFocusOn)
            {
                case Listeners.CurrentFocus.MonthPicker:
                    MonthChanged?.Invoke(currentFocusPicker, args);
                    break;
                case Listeners.CurrentFocus.DayPicker:
                    DayChanged?.Invoke(currentFocusPicker, args);
                    break;
                case Listeners.CurrentFocus.YearPicker:
                    YearChanged?.Invoke(currentFocusPicker, args);
                    break;
            }
        }

        /// <summary>
        /// Makes a Toast on the device UI, displaying all recorded buffered chars
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        string MakeToast(CharacterTypedEventArgs e)
        {

            string buffer;

            if (this.bufferToast != null)
            {
                // The buffer carries on from the toast's current text while the toast is still
                // shown; once it has hidden, typing starts a new buffer.
                buffer = ((TextView)((ViewGroup)bufferToast.View).GetChildAt(0)).Text;

                if (bufferToast.View.WindowVisibility != ViewStates.Visible)
                {
                    buffer = string.Empty;
                }

                buffer += ((char)e.CharacterTyped.GetUnicodeChar(e.CharacterTyped.MetaState)).ToString();
            }
            else
            {
                buffer = ((char)e.CharacterTyped.GetUnicodeChar(e.CharacterTyped.MetaState)).ToString();
                this.bufferToast = Toast.MakeText(Forms.Context, buffer, ToastLength.Short);
            }

            // The toast is shown only when the buffer holds at least one letter or digit, but the
            // buffer is returned either way.
            if (!string.IsNullOrEmpty(Regex.Replace(buffer.Trim(), "[^a-zA-Z0-9]", "")))
            {
                this.bufferToast.SetText(buffer);
                this.bufferToast.Show();
            }

            return buffer;

        }

        /// <summary>
        /// Returns a list of string with the values of a NumberPicker
        /// </summary>
        /// <param name="picker"></param>
        /// <returns></returns>
        List<string> GetValueListFromNumberPicker(global::Android.Widget.NumberPicker picker)
        {
            List<string> output = new List<string>();

            // The upper bound is inclusive, so a picker running from 1 to 31 gives 31 entries.
            for (int i = picker.MinValue; i < picker.MaxValue + 1; i++)
            {
                output.Add((i).ToString());
            }

            return output;
        }

        /// <summary>
        /// This fixes the issue in which the DayPicker reaches a maximum value bigger than the
        /// numbers of days in the selected Month/Year. This problem is intrinsical or native to
        /// the Android DatePicker (there is no way to use native code to fix that.)
        /// </summary>
        private void CheckAndRefillDaysOnMonth()
        {
            // For example February 2023 has 28 days, so a spinner maximum of 31 is cut to 28 and
            // day is re-read from the clamped picker.
            int maxDays = DateTime.DaysInMonth(this.year, this.month);
            global::Android.Widget.NumberPicker nativeDayPicker = this.dayPicker.NativeControl;
            if (nativeDayPicker.MaxValue != maxDays)
            {
                nativeDayPicker.MaxValue = maxDays;
                this.dayValues = GetValueListFromNumberPicker(nativeDayPicker);
                this.day = this.dayPicker.Value;
            }
        }

        /// <summary>
        /// Sets the title for this DatePicker.
        /// </summary>
        void SetTitle()
        {
            // Throws if day is out of range for the month, so the day range must be corrected
            // before this is called.
            this.SetTitle(new System.DateTime(this.year, this.month, this.day).ToLongDateString());
        }

        private void OnYearChanged(object sender, DateChangedEventArgs e)
        {
            this.year = e.NewValue;
            // The day maximum is refreshed before the title, so a day of 29 in a year that is not
            // a leap year is clamped first.
            this.CheckAndRefillDaysOnMonth();
            SetTitle();
        }

        private void OnMonthChanged(object sender, DateChangedEventArgs e)
        {
            this.month = e.NewValue;
            this.CheckAndRefillDaysOnMonth();
            SetTitle();
        }

        private void OnDayChanged(object sender, DateChangedEventArgs e)
        {
            this.day = e.NewValue;
            SetTitle();
        }

        private void OnCharacterTyped(object sender, CharacterTypedEventArgs e)
        {
            var buffer = this.MakeToast(e);
            this.QueryTypedValues(buffer, (global::Android.Widget.NumberPicker)sender, e.CurrentFocusOn);
        }

        private void OnCancel(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }

        private void OnDone(object sender, System.EventArgs e)
        {
            // Uses the tracked fields rather than reading the native picker, so every value change
            // has to pass through the handlers above.
            Picker.Date = new System.DateTime(this.year, this.month, this.day);
            this.Dismiss();
        }

        private void OnPickerTouch(object sender, View.TouchEventArgs e)
        {
            //set picker touch mode and give it focus
            var pickerAndroid = (VelroDexNumberPicker)sender;
            // The touch is passed on to the native picker before switching to touch mode, so the
            // spinner still scrolls.
            pickerAndroid.NativeControl.OnTouchEvent(e.Event);
            this.SetInputMode(true);
            pickerAndroid.NativeControl.RequestFocusFromTouch();
        }

        private void OnVelrodexPickerValueChanged(object sender, global::Android.Widget.NumberPicker.ValueChangeEventArgs e)
        {
            if (e.Picker.Id == idDayNumberPicker)
                DayChanged?.Invoke(sender, new DateChangedEventArgs(e.OldVal, e.NewVal));

            if (e.Picker.Id == idMonthNumberPicker)
                MonthChanged?.Invoke(sender, new DateChangedEventArgs(e.OldVal + 1, e.NewVal + 1));

            if (e.Picker.Id == idYearNumberPicker)
                YearChanged?.Invoke(sender, new DateChangedEventArgs(e.OldVal, e.NewVal));

        }

    }
}
