/*
 * Declares an element with an auto-adjust font mode and a FontSize that XAML text converts through
 * FontSizeConverter.
 */
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IAutoAdjustableFontElement
    {
        AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get; set; }

        [TypeConverter(typeof(FontSizeConverter))]
        double FontSize { get; set; }
    }
}
