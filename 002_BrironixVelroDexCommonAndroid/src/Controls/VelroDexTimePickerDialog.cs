/*
 * Customizes the platform time picker dialog for a Xamarin.Forms time picker. When the dialog is
 * attached to a window, it finds the framework's own views by resource name in the android
 * package. It then records the starting time for Cancel, relabels and rewires the buttons, and
 * gives the hour, minute and AM/PM wheels VelroDexNumberPicker's coloring plus key handling. OK
 * checks the picked time against the VelroDexBaseTimePicker's limits before writing it back and
 * notifying that control. Cancel restores the starting time and reports the cancellation, and
 * focus coloring is attached to the wheels only once the dialog is shown.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Android.Listeners;
using Brironix.VelroDex.Common.UI;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Button = Android.Widget.Button;
using Color = Android.Graphics.Color;
using TimePicker = Android.Widget.TimePicker;
using TimePickerDialog = Android.App.TimePickerDialog;
using TimePickerRenderer = Xamarin.Forms.Platform.Android.TimePickerRenderer;
using View = Android.Views.View;

namespace Brironix.VelroDex.Common.Android.Controls
{
    public class VelroDexTimePickerDialog : TimePickerDialog, INumberPicker
    {
        //view ids
        internal const string ANDROID = "android";
        /// <summary>
        /// These names are resolved with Resources.GetIdentifier under the android package, so they
        /// must match the framework's own layout ids.
        /// </summary>
        internal const string ID = "id";

        internal const string TIME_PICKER = "timePicker";
        /// <summary>
        /// In an AlertDialog, button1 is the positive button, button2 the negative one (hidden
        /// here) and button3 the neutral one (used here as Cancel).
        /// </summary>
        internal const string OK_BUTTON = "button1";
        internal const string HIDDEN_BUTTON = "button2";
        internal const string CANCEL_BUTTON = "button3";
        internal const string HOUR_TIME_PICKER = "hour";
        internal const string MINUTE_TIME_PICKER = "minute";
        internal const string AM_PM_TIME_PICKER = "amPm";
        internal const string ALERT_TITLE = "alertTitle";

        /// <summary>
        /// The Forms-side control; it supplies the title, the time limits and the warning text, and
        /// receives the result.
        /// </summary>
        VelroDexBaseTimePicker btTimePicker;
        private TimePicker timePicker;
        /// <summary>
        /// The time at attach, restored when Cancel is pressed.
        /// </summary>
        private int oldHour, oldMinute;
        /// <summary>
        /// Hour, minute and AM/PM wheels, in that order; filled in OnAttachedToWindow.
        /// </summary>
        private List<NumberPicker> numberPickers;
        private TextView textView;

        public Color DefaultFontColor => VelroDexNumberPicker.GetDefaultFontColor();

        public Color FontColor { get; set; }

        public Color FocusedFontColor => VelroDexNumberPicker.GetFocusedFontColor();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // An empty, hidden custom title is set before base.OnCreate builds the dialog layout.
            textView = new TextView(Context) { Text = string.Empty };
            textView.Visibility = ViewStates.Gone;
            SetCustomTitle(textView);
            base.OnCreate(savedInstanceState);
        }

        public override void OnAttachedToWindow()
        {
            var title = (TextView) Window.DecorView.FindViewById(
                Forms.Context.Resources.GetIdentifier(ALERT_TITLE, ID, ANDROID));

            timePicker = (TimePicker) this.Window.DecorView.FindViewById(
            Forms.Context.Resources.GetIdentifier(TIME_PICKER, ID, ANDROID));

            // Below API 23 only the boxed CurrentHour and CurrentMinute are used; from API 23 on,
            // Hour and Minute are used.
            oldHour = global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M
                ? (int)timePicker.CurrentHour
                : timePicker.Hour;

            oldMinute = global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M
                ? (int)timePicker.CurrentMinute
                : timePicker.Minute;

            var dismissButton = (Button)this.Window.DecorView.FindViewById(
                    Forms.Context.Resources.GetIdentifier(HIDDEN_BUTTON, ID, ANDROID));

            dismissButton.Visibility = ViewStates.Gone;

            if (title != null)
            {
                // AlertTitle replaces the title text when it is set, and the title's parent is
                // made visible.
                title.Text = btTimePicker.AlertTitle ?? title?.Text;
                var titleParent = title?.Parent as View;
                if (titleParent != null)
                {
                    titleParent.Visibility = ViewStates.Visible;
                }
            }

            var okButton = (Button)this.Window.DecorView.FindViewById(
                    Forms.Context.Resources.GetIdentifier(OK_BUTTON, ID, ANDROID));

            if (okButton != null)
            {
                // Subscribing to Click replaces the button's existing click listener, so this
                // handler decides the outcome and calls Dismiss itself, but only when the time
                // passes the limit check.
                okButton.Click += (s, e) =>
                {
                    var hourOfDay = global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M
                        ? (int)timePicker.CurrentHour
                        : timePicker.Hour;

                    var minute = global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M
                        ? (int)timePicker.CurrentMinute
                        : timePicker.Minute;

                    var time = new TimeSpan(hourOfDay, minute, 0);

                    // Both limits are exclusive, so a time equal to either one is rejected.
                    // Example: with UpperLimit 17:00, a picked 17:00 makes isAboveMaximum true.
                    var isAboveMaximum = btTimePicker.UpperLimit != null && time >= btTimePicker.UpperLimit;
                    var isBelowMinimum = btTimePicker.LowerLimit != null && time <= btTimePicker.LowerLimit;

                    if (isAboveMaximum || isBelowMinimum)
                    {
                        var limit = isAboveMaximum ? btTimePicker.UpperLimit : btTimePicker.LowerLimit;
                        // The limit is put on today's date only so it can be formatted; under an
                        // English culture, 17:00 shows as 05:00 PM.
                        var date = System.DateTime.Today.Add(limit.Value);

                        // The toast shows LowerLimitWarningText followed by the limit that was
                        // crossed, and returning here leaves the dialog open.
                        Alert.DisplayToastMessage(btTimePicker.LowerLimitWarningText + " " + date.ToString("hh:mm tt"), false, Common.Objects.Enumerations.ToastType.ToastDefault);
                        return;
                    }

                    ((Xamarin.Forms.TimePicker)btTimePicker).Time = time;
                    // The time is written to the Forms control before the dialog closes and the
                    // change is sent.
                    Dismiss();
                    btTimePicker.SendTimeChange();
                };
            }

            var cancelButton = (Button)this.Window.DecorView.FindViewById(
                    Forms.Context.Resources.GetIdentifier(CANCEL_BUTTON, ID, ANDROID));

            if (cancelButton != null)
            {
                cancelButton.Visibility = ViewStates.Visible;
                cancelButton.Text = "Cancel";

                cancelButton.Click += (s, e) =>
                {
                    if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M)
                    {
                        // Puts the wheels back to the time they held at attach before the dialog
                        // cancels.
                        timePicker.CurrentHour = new Integer(oldHour);
                        timePicker.CurrentMinute = new Integer(oldMinute);
                    }
                    else
                    {
                        timePicker.Hour = oldHour;
                        timePicker.Minute = oldMinute;
                    }

                    // Goes through the Cancel override, which notifies btTimePicker.
                    Cancel();
                };
            }

            this.numberPickers = new List<NumberPicker>();
            this.numberPickers.Add((NumberPicker)this.Window.DecorView.FindViewById(Forms.Context.Resources.GetIdentifier(HOUR_TIME_PICKER, ID, ANDROID)));
            this.numberPickers.Add((NumberPicker)this.Window.DecorView.FindViewById(Forms.Context.Resources.GetIdentifier(MINUTE_TIME_PICKER, ID, ANDROID)));
            this.numberPickers.Add((NumberPicker)this.Window.DecorView.FindViewById(Forms.Context.Resources.GetIdentifier(AM_PM_TIME_PICKER, ID, ANDROID)));

            // All wheel styling is skipped if any of the three wheels cannot be found.
            if (!this.numberPickers.Any(n => n == null))
            {
                foreach (var picker in this.numberPickers)
                {
                    VelroDexNumberPicker.SetNumberPickerTextColor(picker, VelroDexNumberPicker.GetDefaultFontColor());
                    picker.Focusable = true;
                    // Unlike VelroDexNumberPicker, these wheels wrap, for example from 59 back to
                    // 0 minutes.
                    picker.WrapSelectorWheel = true;
                    picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
                    picker.Scroll += OnNumberPickerScroll;

                    // The first action moves focus to OK unless it already has it; the last one
                    // cancels the dialog.
                    var keyListener = new VelroDexTimePickerKeyListener(() =>
                    {
                        if (okButton != null && !okButton.HasFocus)
                        {
                            okButton.RequestFocus();
                        }
                    }, false, () => Cancel());

                    keyListener.KeyPress += (s, e) =>
                    {
                        var np = (NumberPicker)s;
                        // Only keyboard or remote navigation, not touch mode, recolors a focused
                        // wheel.
                        if (np.HasFocus && !np.IsInTouchMode)
                        {
                            VelroDexNumberPicker.SetNumberPickerTextColor(np, VelroDexNumberPicker.GetFocusedFontColor());
                        }
                    };

                    picker.SetOnKeyListener(keyListener);
                }
            }

            base.OnAttachedToWindow();
        }

        private void OnNumberPickerScroll(object sender, NumberPicker.ScrollEventArgs e)
        {
            VelroDexNumberPicker.OnNumberPickerScroll((NumberPicker)sender, e);
        }

        private void OnNumberPickerFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // Always uses the focused color on focus, with colors taken from this dialog's
            // INumberPicker members.
            VelroDexNumberPicker.OnNumberPickerFocusChanged((NumberPicker)sender, this, true, this.FontColor, e);
        }

        /// <summary>
        /// The renderer is handed to the base class as its time-set listener.
        /// </summary>
        public VelroDexTimePickerDialog(TimePickerDialog timePickerDialog, TimePickerRenderer renderer,
            int hours, int minutes, bool is24Hours,
            VelroDexBaseTimePicker btTimePicker)
            : base(Xamarin.Forms.Forms.Context, renderer, hours, minutes, is24Hours)
        {
            this.btTimePicker = btTimePicker;

            // Focus handlers are attached on show, not in OnAttachedToWindow.
            this.ShowEvent += OnShowEvent;
        }

        private void OnShowEvent(object sender, EventArgs e)
        {
            // Uses the list that OnAttachedToWindow filled; if a wheel was missing, no focus
            // handlers are attached.
            if (!this.numberPickers.Any(n => n == null))
            {
                this.numberPickers.ForEach(f => f.FocusChange += OnNumberPickerFocusChanged);
            }
        }

        public override void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            base.OnTimeChanged(view, hourOfDay, minute);
        }

        public override void Cancel()
        {
            // The Cancel button and the key listener both come through here, so btTimePicker is
            // told before the base class cancels.
            btTimePicker.SendCancellation();
            base.Cancel();
        }
    }
}
