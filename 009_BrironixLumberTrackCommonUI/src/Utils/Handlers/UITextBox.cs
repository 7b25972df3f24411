/*
 * Holds static GotFocus and LostFocus handlers for text boxes, with empty bodies; the private
 * constructor means the class cannot be instantiated.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UITextBox
    {
        private UITextBox()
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
