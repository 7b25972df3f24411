/*
 * Handles key presses on a NumberPicker column of a time picker. On each key-down it first raises
 * KeyPress; then Enter and Escape/Back call the supplied delegates, D-pad up and down step the
 * value, and left and right move focus to the neighbouring view. If constructed with
 * isFocusedByKeyboard true, the first key-down skips all of this and returns false, and keys after
 * that are handled normally.
 */
using System;
using Android.Views;
using AWidget = Android.Widget;
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Runtime;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    /// <summary>
    /// Numberpicker key listener
    /// </summary>
    public class VelroDexTimePickerKeyListener : Java.Lang.Object, View.IOnKeyListener
    {
        private Action pressEnterDelegate;
        private Action dismissDelegate;
        private bool isFocusedByKeyboard;
        public event EventHandler<View.KeyEventArgs> KeyPress;

        /// <summary>
        /// Initializes a new instance of the <see cref="VelroDexTimePickerKeyListener"/> class.
        /// </summary>
        /// <param name="pressEnterDelegate">Enter delegate</param>
        /// <param name="isFocusedByKeyboard">Is focused by keyboard</param>
        /// <param name="dismissDelegate">Dismiss delegate</param>
        public VelroDexTimePickerKeyListener(Action pressEnterDelegate = null, bool isFocusedByKeyboard = false, Action dismissDelegate = null)
        {
            this.pressEnterDelegate = pressEnterDelegate;
            this.dismissDelegate = dismissDelegate;
            this.isFocusedByKeyboard = isFocusedByKeyboard;
        }

        /// <summary>
        /// On the key.
        /// </summary>
        /// <returns><c>true</c>, if key was onned, <c>false</c> otherwise.</returns>
        /// <param name="v">V.</param>
        /// <param name="keyCode">Key code.</param>
        /// <param name="e">E.</param>
        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Non-down actions are consumed, so only the key-down of each press does anything.
            if (e.Action != KeyEventActions.Down)
                return true;

            if (!isFocusedByKeyboard)
            {
                KeyPress?.Invoke(v, new View.KeyEventArgs(true, keyCode, e));

                // The view must be a NumberPicker; for any other view, picker is null and the
                // value steps below throw.
                AWidget.NumberPicker picker = v as AWidget.NumberPicker;
                picker.GetDisplayedValues();
                if (keyCode == Keycode.Enter && e.Action == KeyEventActions.Down)//ENTER is KeyDown
                {
                    pressEnterDelegate?.Invoke();
                    return true;
                }

                if (keyCode == Keycode.Escape || keyCode == Keycode.Back)
                {
                    if (e.Action == KeyEventActions.Down)
                    {
                        dismissDelegate?.Invoke();
                        return true;
                    } 
                }
                if (keyCode == Keycode.DpadUp)
                {
                    // D-pad up lowers the value and down raises it, and NumberPicker applies its
                    // own bounds to the result.
                    picker.Value--;
                    return true;
                }
                if (keyCode == Keycode.DpadDown)
                {
                    picker.Value++;
                    return true;
                }
                // Left and right only request focus and then fall through to return false, so the
                // view also receives the key.
                if (keyCode == Keycode.DpadRight)
                {
                    picker.FocusSearch(FocusSearchDirection.Right)?.RequestFocus();
                }
                if (keyCode == Keycode.DpadLeft)
                {
                    picker.FocusSearch(FocusSearchDirection.Left)?.RequestFocus();
                }
            }

            // Clearing the flag here means only the first key-down after construction bypasses the
            // handling above.
            isFocusedByKeyboard = false;
            return false;
        }
    }
}
