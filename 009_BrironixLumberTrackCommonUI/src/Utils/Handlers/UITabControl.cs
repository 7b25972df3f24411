/*
 * Holds one static GotFocus handler for tab controls, with an empty body; the private constructor
 * means the class cannot be instantiated.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UITabControl
    {
        private UITabControl()
        {
        }

        public static void GotFocus(object sender, EventArgs e)
        {
        }
    }
}
