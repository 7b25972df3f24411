/*
 * Gives buttons a focus cue: the static GotFocus and LostFocus handlers swap a button's font
 * between the focused and normal fonts from UIScheme, and ignore senders that are not Buttons.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UIButton
    {
        Xamarin.Forms.Button m_Button;
        public UIButton(Button b)
        {
            this.m_Button = b;
        }
        public static void GotFocus(object sender, EventArgs e)
        {
            // The type test lets the handler be attached to any control's event without a cast
            // exception.
            if (sender is Button)
            {
                ((Button)sender).Font = UIScheme.UIButton.FocusedFont;
            }
        }

        public static void LostFocus(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                ((Button)sender).Font = UIScheme.UIButton.Font;
            }
        }

        public static void KeyUp(object sender, EventArgs e)
        {

        }
        public static void Click(object sender, EventArgs e)
        {

        }

    }

}
