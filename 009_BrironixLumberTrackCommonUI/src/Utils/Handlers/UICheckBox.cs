/*
 * Holds static GotFocus and LostFocus handlers for check boxes, with empty bodies; the private
 * constructor means the class cannot be instantiated.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UICheckBox
    {
        private UICheckBox()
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
