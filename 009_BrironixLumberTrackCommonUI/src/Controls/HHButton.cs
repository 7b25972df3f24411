/*
 * Button with a free KeyCode string that darkens its background while focused.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHButton : Button
    {
        private Color originalColor;

        public string KeyCode { get; set; }
        public HHButton() : base()
        {
            Style = new Style(typeof(Button));
            this.Focused += OnFocused;
            this.Unfocused += OnFocused;
        }

        /// <summary>
        /// Focused and Unfocused both land here: focus saves the color and scales each RGB
        /// component by 0.7 (1.0 becomes 0.7), and unfocus restores the saved color.
        /// </summary>
        private void OnFocused(object sender, FocusEventArgs e)
        {
            if (e.IsFocused)
            {
                originalColor = BackgroundColor;
                BackgroundColor = Color.FromRgb(originalColor.R * 0.7, originalColor.G * 0.7, originalColor.B * 0.7);
            }
            else
            {
                BackgroundColor = originalColor;
            }
        }

    }
}
