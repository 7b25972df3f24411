/*
 * Runs a supplied callback when the user confirms input in a TextView.
 */
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using System;
using Xamarin.Forms;
using static Android.Widget.TextView;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public class EditorActionListener : Java.Lang.Object, IOnEditorActionListener
    {
        private Action action;

        public EditorActionListener(Action action)
        {
            this.action = action;
        }

        /// <summary>
        /// With no key event (a soft-keyboard action), only ImeAction.Done runs the callback. With
        /// a key event, only Enter on release does, so one press fires it once rather than on both
        /// down and up. True is returned in every case, so the action is always consumed.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {            
            if (e == null)
            {
                if (actionId == ImeAction.Done)
                {
                    action?.Invoke();
                }
            }
            else
            {
                if (e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Up)
                {
                    action?.Invoke();
                }
            }

            return true;
        }
    }
}
