using System;
using Android.Content;
using Android.Widget;
using AWidget = Android.Widget;

using Android.Views;
using AView = Android.Views.View;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Android.Listeners;
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Runtime;


namespace Brironix.VelroDex.Common.Android.Listeners
{
    /// <summary>
    /// Number Picker Key Listener.
    /// This helps on disctint versions of android picker to help in navigation
    /// </summary>
    public class NumberPickerKeyListener : Java.Lang.Object, AView.IOnKeyListener
    {
        private Action pressEnterDelegate;
        private Action dismissDelegate;
        /// <summary>
        /// When true, the next key down skips the custom handling below and goes to the picker's
        /// default behavior. Any key down then clears the flag.
        /// </summary>
        private bool isFocusedByKeyboard;
        private bool forceSelectionAfterNumberTyped;
        private Action closeWhenNumberTyped;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberPickerKeyListener"/> class.
        /// </summary>
        /// <param name="pressEnterDelegate">Enter delegate</param>
        /// <param name="isFocusedByKeyboard">Is focused by keyboard</param>
        /// <param name="dismissDelegate">Dismiss delegate</param>
        public NumberPickerKeyListener(Action pressEnterDelegate = null, bool isFocusedByKeyboard = false, Action dismissDelegate = null, bool forceSelectionAfterNumberTyped = false, Action closeWhenNumberTyped = null)
        {
            this.forceSelectionAfterNumberTyped = forceSelectionAfterNumberTyped;
            this.closeWhenNumberTyped = closeWhenNumberTyped;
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
        public bool OnKey(AView v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Key up events are always consumed, so the picker receives only the key downs this
            // listener declines.
            if (e.Action != KeyEventActions.Down)
                return true;
            if (!isFocusedByKeyboard)
            {
                // v must be a NumberPicker. Any other view leaves picker null, and the next line
                // throws.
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
                // A typed digit moves to the first shown value starting with it; when forced, that ends the choice.
                if (keyCode >= Keycode.Num0 && keyCode <= Keycode.Num9)
                {
                    var values = picker.GetDisplayedValues();
                    var index = values == null ? -1 : Array.FindIndex(values, s => s != null && s.TrimStart().StartsWith(((int)keyCode - (int)Keycode.Num0).ToString()));
                    if (index >= 0)
                    {
                        picker.Value = picker.MinValue + index;
                        if (forceSelectionAfterNumberTyped)
                            closeWhenNumberTyped?.Invoke();
                    }
                    return true;
                }
                // At the minimum value DpadUp is consumed, so the picker neither moves nor wraps
                // below it.
                if (keyCode == Keycode.DpadUp)
                {
                    if (picker.Value == picker.MinValue)
                        return true;

                    // The android version is Android 11 (API level 30), the value element must be decremented manually
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                    {
                        // After the manual decrement the method still returns false, so the key
                        // also reaches the picker.
                        picker.Value--;
                    }
                }
                // At the maximum value DpadDown is consumed. Below it, the key falls through to
                // the picker.
                if (keyCode == Keycode.DpadDown)
                {
                    if (picker.Value == picker.MaxValue)
                        return true;
                }
            }

            // Any key down not consumed above clears the flag and returns false, so the picker's
            // default handling runs.
            isFocusedByKeyboard = false;
            return false;
        }
    }
}
