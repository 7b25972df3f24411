/*
 * Declares a cell with a settable alternating background color and a call to change its
 * background.
 */
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IAlternateCell
    {
        Color AlternatingBackgroundColor { get; set; }

        void ChangeBackgroundColor(Color backgroundColor);
    }
}
