using Xamarin.Forms;
using System.Collections.Generic;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class General
    {
        private General() { }
        /// <summary>
        /// The page content must be a StackLayout, or the cast throws; only its direct children are
        /// searched.
        /// </summary>
        public static void FocusFirst(ContentPage Form)
        {
            FocusFirst(((StackLayout)Form.Content).Children);
        }

        /// <summary>
        /// Focuses the first enabled Entry, Picker, Switch or Button and returns whether one was
        /// found; disabled controls are skipped.
        /// </summary>
        public static bool FocusFirst(IList<View> Controls)
        {
            bool focused = false;

            foreach (View Control in Controls)
            {
                if (Control.IsEnabled)
                {
                    if (Control is Entry || Control is Picker || Control is Switch || Control is Button)
                    {
                        Control.Focus();
                        focused = true;
                        break;
                    }
                    else if (focused)
                    {
                        // If a control has already been focused but not found yet a focusable control then stop 
                        // looking once a non-focussable control has been found.
                        break;
                    }
                }
            }

            return focused;
        }
    }
}
