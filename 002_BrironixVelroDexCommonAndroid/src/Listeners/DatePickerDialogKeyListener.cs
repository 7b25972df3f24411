/*
 * Handles hardware keys for a VelroDexDatePickerDialog so the dialog can be used without touch. On
 * each key-down it finds which day, month or year NumberPicker or which dialog button has focus.
 * Escape and Back cancel; Enter on a button cancels or confirms and elsewhere moves focus down;
 * arrows step a picker's value or move focus; letters and digits typed on a picker are reported.
 * Results go out through the handlers given to the constructor, with the three picker ids telling
 * the pickers apart, and CharacterTypedEventArgs carries the typed key and the focused picker.
 */
using Android.Content;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Controls;
using AWidget = Android.Widget;

using AView = Android.Views.View;

using Android.Views;
using Android.Runtime;
using System;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    /// <summary>
    /// Date picker dialog key listener.
    /// </summary>
    public class DatePickerDialogKeyListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
    {

        #region private params
        /// <summary>
        /// Stored from the dialog on each key press and read by the focus helpers, which therefore
        /// only work once OnKey has set it.
        /// </summary>
        private VelroDexDatePickerDialog pickerDialog;

        /// <summary>
        /// View ids compared with the focused picker's Id to tell which of the three pickers it is.
        /// </summary>
        private int IdDayNumberPicker, IdMonthNumberPicker, IdYearNumberPicker;

        /// <summary>
        /// Set by CurrentFocusOn: when a picker or button is found, that one is stored and the
        /// other cleared. The picker is what the arrow keys step and what the events send as
        /// sender.
        /// </summary>
        private Button currentFocusButton;
        private NumberPicker currentFocusPicker;

        #endregion
        #region events
        /// <summary>
        /// Each event holds only the handler passed to the constructor; being private, it gains no
        /// subscribers from outside.
        /// </summary>
        private event EventHandler<EventArgs> Cancel, Done;
        private event EventHandler<DateChangedEventArgs> DayChanged, MonthChanged, YearChanged;
        private event EventHandler<CharacterTypedEventArgs> CharacterTyped;
        private event EventHandler<EventArgs> KeyboardActivated;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DatePickerDialogKeyListener"/> class.
        /// </summary>
        /// <param name="idDayNumberPicker">Identifier day number picker.</param>
        /// <param name="idMonthNumberPicker">Identifier month number picker.</param>
        /// <param name="idYearNumberPicker">Identifier year number picker.</param>
        /// <param name="keyBoardActivated">Keyboard activated event.</param>
        /// <param name="dayChanging">Day changing delegate.</param>
        /// <param name="monthChanging">Month changing delegate.</param>
        /// <param name="yearChanging">Year changing delegate.</param>
        /// <param name="characterTyped">Character typed.</param>
        /// <param name="cancelEvent">Cancel event.</param>
        /// <param name="doneEvent">Done event.</param>
        public DatePickerDialogKeyListener(int idDayNumberPicker, int idMonthNumberPicker, int idYearNumberPicker, EventHandler<EventArgs> keyBoardActivated,
            EventHandler<DateChangedEventArgs> dayChanging, EventHandler<DateChangedEventArgs> monthChanging, EventHandler<DateChangedEventArgs> yearChanging,
            EventHandler<CharacterTypedEventArgs> characterTyped, EventHandler<EventArgs> cancelEvent, EventHandler<EventArgs> doneEvent)
        {
            this.IdDayNumberPicker = idDayNumberPicker;
            this.IdMonthNumberPicker = idMonthNumberPicker;
            this.IdYearNumberPicker = idYearNumberPicker;

            KeyboardActivated = keyBoardActivated;
            DayChanged = dayChanging;
            MonthChanged = monthChanging;
            YearChanged = yearChanging;
            CharacterTyped = characterTyped;
            Cancel = cancelEvent;
            Done = doneEvent;
        }


        public bool OnKey(IDialogInterface iDialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Non-down actions are consumed, so the dialog never handles a key's release.
            if (e.Action != KeyEventActions.Down)
                return true;
            // The listener must be attached to a VelroDexDatePickerDialog. Any other dialog leaves
            // pickerDialog null, and the next line throws.
            pickerDialog = iDialog as VelroDexDatePickerDialog;
            // A key arriving while the dialog is in touch mode is reported as the keyboard being
            // put to use.
            if (pickerDialog.IsInTouchMode)
            {
                KeyboardActivated?.Invoke(this, EventArgs.Empty);
            }
            CurrentFocus currentFocusOn = CurrentFocusOn();
            // With nothing recognised in focus, the key is still consumed and nothing else
            // happens.
            if (currentFocusOn == CurrentFocus.None)
                return true;

            switch (e.KeyCode)
            {
                case Keycode.Escape:
                    Cancel?.Invoke(pickerDialog, EventArgs.Empty);
                    return true;
                case Keycode.Enter:
                    // Enter key was pressed for button and before.
                    if (currentFocusOn == CurrentFocus.CancelButton)
                    {
                        Cancel?.Invoke(pickerDialog, EventArgs.Empty);
                    }
                    else if (currentFocusOn == CurrentFocus.AcceptButton)
                    {
                        Done?.Invoke(pickerDialog, EventArgs.Empty);
                    }
                    else
                    {
                        MoveFocus(FocusSearchDirection.Down);
                    }

                    return true;
                case Keycode.Back:
                    Cancel?.Invoke(pickerDialog, EventArgs.Empty);
                    return true;
                // Tab breaks out of the switch instead of returning and reaches the final return
                // true, so it is consumed like every other key.
                case Keycode.Tab:
                    MoveFocus(FocusSearchDirection.Forward);
                    break;
                case Keycode.DpadUp:
                    // True only when every bit of currentFocusOn lies within AnyPicker, which
                    // separates picker focus from button focus.
                    if ((currentFocusOn & CurrentFocus.AnyPicker) == currentFocusOn)
                    {
                        int oldValue = currentFocusPicker.Value;
                        // NumberPicker applies its own bounds when the value is set, so newValue
                        // is read back rather than computed, and the event reports the change that
                        // actually happened.
                        currentFocusPicker.Value -= 1;
                        int newValue = currentFocusPicker.Value;
                        InvokeDateChangedEvent(currentFocusOn, oldValue, newValue);
                    }
                    else
                    {
                        MoveFocus(FocusSearchDirection.Up);
                    }
                    return true;
                case Keycode.DpadDown:
                    if ((currentFocusOn & CurrentFocus.AnyPicker) == currentFocusOn)
                    {
                        int oldValue = currentFocusPicker.Value;
                        // Down raises the value by one, the reverse of Up.
                        currentFocusPicker.Value += 1;
                        int newValue = currentFocusPicker.Value;
                        InvokeDateChangedEvent(currentFocusOn, oldValue, newValue);
                    }
                    else
                    {
                        MoveFocus(FocusSearchDirection.Down);
                    }
                    return true;
                case Keycode.DpadLeft:
                    MoveFocus(FocusSearchDirection.Left);
                    return true;
                case Keycode.DpadRight:
                    MoveFocus(FocusSearchDirection.Right);
                    return true;
                default:
                    // Letters and digits typed on a focused picker raise CharacterTyped; any other
                    // key reaching here is consumed without effect.
                    if (Char.IsLetterOrDigit(Convert.ToChar(e.UnicodeChar)) &&
                        (currentFocusOn & CurrentFocus.AnyPicker) == currentFocusOn)
                    {
                        InvokeCharaterTypedEvent(e, currentFocusOn);
                    }

                    return true;
            }

            return true;
        }

        /// <summary>
        /// Moves the focus.
        /// </summary>
        /// <param name="direction">Direction.</param>
        private void MoveFocus(FocusSearchDirection direction)
        {

            AView componentInFocus = pickerDialog.CurrentFocus;
            // FocusSearch finds the neighbouring view in the given direction; if there is none,
            // focus stays where it is.
            AView nextFocus = componentInFocus.FocusSearch(direction);
            if (nextFocus != null)
            {
                nextFocus.RequestFocus();
            }

        }

        /// <summary>
        /// Currents the focus on.
        /// </summary>
        /// <returns>The focus on.</returns>
        private CurrentFocus CurrentFocusOn()
        {
            AView componentInFocus = pickerDialog.CurrentFocus;
            // Compares exact runtime types, so a subclass of NumberPicker or Button does not match
            // and yields None.
            if (componentInFocus?.GetType() == typeof(NumberPicker))
            {
                currentFocusPicker = (NumberPicker)componentInFocus;
                currentFocusButton = null;
                if (currentFocusPicker.Id == IdMonthNumberPicker)
                {
                    return CurrentFocus.MonthPicker;
                }
                else if (currentFocusPicker.Id == IdDayNumberPicker)
                {
                    return CurrentFocus.DayPicker;
                }
                else
                {
                    // Any picker whose id is neither the month id nor the day id is treated as the
                    // year picker.
                    return CurrentFocus.YearPicker;
                }
            }
            else if (componentInFocus?.GetType() == typeof(Button))
            {
                currentFocusButton = (Button)componentInFocus;
                currentFocusPicker = null;
                // The focused button counts as accept when its id equals the dialog's positive
                // button; every other button counts as cancel.
                if (pickerDialog.GetButton((int)DialogButtonType.Positive).Id == currentFocusButton.Id)
                {
                    return CurrentFocus.AcceptButton;
                }
                else
                {
                    return CurrentFocus.CancelButton;
                }
            }

            return CurrentFocus.None;
        }

        /// <summary>
        /// Invokes the date changed event.
        /// </summary>
        /// <param name="currentFocusOn">Current focus on.</param>
        /// <param name="currentValue">Current value.</param>
        /// <param name="newValue">New value.</param>
        private void InvokeDateChangedEvent(CurrentFocus currentFocusOn, int currentValue, int newValue)
        {
            DateChangedEventArgs args = new DateChangedEventArgs(currentValue, newValue);
            switch (currentFocusOn)
            {
                case CurrentFocus.MonthPicker:
                    // Month values are raised by one before the event, so a picker step from 4 to
                    // 5 is reported as 5 to 6; day and year values pass through unchanged.
                    args.NewValue += 1;
                    args.OldValue += 1;
                    MonthChanged?.Invoke(currentFocusPicker, args);
                    break;
                case CurrentFocus.DayPicker:
                    DayChanged?.Invoke(currentFocusPicker, args);
                    break;
                case CurrentFocus.YearPicker:
                    YearChanged?.Invoke(currentFocusPicker, args);
                    break;
            }
        }

        /// <summary>
        /// Invokes the charater typed event.
        /// </summary>
        /// <param name="e">The alpha component.</param>
        /// <param name="currenFocusOn">Curren focus on.</param>
        private void InvokeCharaterTypedEvent(KeyEvent e, CurrentFocus currenFocusOn)
        {
            CharacterTypedEventArgs args = new CharacterTypedEventArgs();
            args.CharacterTyped = e;
            args.CurrentFocusOn = currenFocusOn;
            // The sender is the focused picker, and the args carry the whole KeyEvent rather than
            // a single character.
            CharacterTyped?.Invoke(currentFocusPicker, args);

        }


    }


    /// <summary>
    /// Event data for a letter or digit typed on a picker: the raw key event and which picker had
    /// focus.
    /// </summary>
    public class CharacterTypedEventArgs : EventArgs
    {
        public KeyEvent CharacterTyped { get; set; }
        public CurrentFocus CurrentFocusOn { get; set; }

    }
}
