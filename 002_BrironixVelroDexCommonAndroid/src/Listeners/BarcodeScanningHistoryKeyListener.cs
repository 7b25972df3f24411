/*
 * Routes key presses on an Android view to optional callbacks. Letters and digits, D-pad up and
 * down, Enter and Escape each go to one delegate, and the boolean that delegate returns decides
 * whether the key is consumed. A delegate left null makes its key unhandled, so OnKey returns
 * false and the view processes the key normally.
 */
using System;
using Android.Views;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    public class BarcodeScanningHistoryKeyListener : Java.Lang.Object, View.IOnKeyListener
    {
        private Func<bool> pressEnterDelegate;
        private Func<bool> dismissDelegate;
        private Func<KeyEventActions, bool> downDelegate;
        private Func<KeyEventActions, bool> upDelegate;
        private Func<bool> alphanumericDelegate;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeScanningHistoryKeyListener"/> class.
        /// </summary>
        /// <param name="pressEnterDelegate">Enter delegate</param>
        /// <param name="dismissDelegate">Dismiss delegate</param>
        public BarcodeScanningHistoryKeyListener(Func<bool> pressEnterDelegate = null, Func<bool> dismissDelegate = null, Func<KeyEventActions, bool> downDelegate = null, 
            Func<KeyEventActions, bool> upDelegate = null, Func<bool> alphanumericDelegate = null)
        {
            this.pressEnterDelegate = pressEnterDelegate;
            this.dismissDelegate = dismissDelegate;
            this.downDelegate = downDelegate;
            this.upDelegate = upDelegate;
            this.alphanumericDelegate = alphanumericDelegate;
        }

        /// <inheritdoc/>
        public bool OnKey(View v, [global::Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Only key-down events pass, except D-pad up and down, whose other actions also reach
            // their delegates; those delegates receive e.Action to tell the cases apart.
            if (e.Action != KeyEventActions.Down && keyCode != Keycode.DpadDown && keyCode != Keycode.DpadUp)
                return false;

            // This test runs before the switch, so any key producing a letter or digit goes to the
            // alphanumeric delegate whatever its key code. Keys with no character give UnicodeChar
            // 0, which fails the test and falls through to the switch.
            if (Char.IsLetterOrDigit(Convert.ToChar(e.UnicodeChar)))
                return alphanumericDelegate?.Invoke() ?? false;

            switch (keyCode)
            {
                case Keycode.DpadDown:
                    return downDelegate?.Invoke(e.Action) ?? false;
                case Keycode.DpadUp:
                    return upDelegate?.Invoke(e.Action) ?? false;
                case Keycode.Enter:
                    return pressEnterDelegate?.Invoke() ?? false;
                case Keycode.Escape:
                    return dismissDelegate?.Invoke() ?? false;
                default: return false;
            }
        }
    }
}
