/*
 * Icon button that switches to a fixed grey while focused and scales any FontSize assigned through
 * this property to the screen.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHIconButton : Button
    {
        public bool IsEstetic { get; set; }

        private Color CurrentColor;

        public HHIconButton()
        {
            Focused += HHIconButton_Focused;
            Unfocused += HHIconButton_Focused;
        }

        /// <summary>
        /// Focus saves the current background and applies the grey; unfocus restores the saved
        /// color.
        /// </summary>
        private void HHIconButton_Focused(object sender, FocusEventArgs e)
        {
            if (e.IsFocused)
            {
                CurrentColor = BackgroundColor;
                BackgroundColor = Color.FromHex("#c4c6c7");
            }
            else
            {
                BackgroundColor = CurrentColor;
            }
        }

        public double FontSize
        {
            get { return base.FontSize; }
            // Passes true as the converter parameter, so the smaller scale factors apply; the
            // getter returns the already scaled value.
            set { base.FontSize = (double)new Brironix.LumberTrack.Common.UI.Converters.TextFontSizeScreenConverter().Convert(value, value.GetType(), true, null); }

        }
    }
}
