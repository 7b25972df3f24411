/*
 * Holds static GotFocus and LostFocus handlers for date and time controls, with empty bodies; the
 * private constructor means the class cannot be instantiated.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UIDateTime
    {
        private UIDateTime()
        {
        }

        public static void GotFocus(object sender, EventArgs e)
        {
			
        }

        public static void LostFocus(object sender, EventArgs e)
        {
           
        }
    }
}
