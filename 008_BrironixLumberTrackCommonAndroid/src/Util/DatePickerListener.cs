/*
 * A focus-change listener whose handlers do nothing. OnFocusChange ignores the event, and OnKey
 * always returns false, which leaves a key unhandled.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public class DatePickerListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {            
            return false;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
        }
    }
}
