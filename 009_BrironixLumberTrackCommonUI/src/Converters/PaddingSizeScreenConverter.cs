/*
 * Scales a padding given as a Thickness string by screen magnitude. TABLET multiplies every side
 * by 2.5 and BIG by 2. On SMALL, and only when a converter parameter is present, top and bottom
 * are halved and left and right are zeroed. Other magnitudes return the parsed padding unchanged.
 */
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using Xamarin.Forms;
using XLabs.Forms.Services;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class PaddingSizeScreenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness padding = new Thickness(0);

            IDisplay display = Resolver.Resolve<IDisplay>();
            IFontManager fontManager = Resolver.Resolve<IFontManager>();

            ThicknessTypeConverter convert = new ThicknessTypeConverter();
            // A value whose type the ThicknessTypeConverter cannot read leaves the padding at zero
            // on all sides.
            if (convert.CanConvertFrom(value.GetType()))
            {
                padding = (Thickness)convert.ConvertFromInvariantString(value.ToString());
            }

            double ydpi = display.Height / display.Ydpi;
            double xdpi = display.Width / display.Xdpi;

            switch (Util.GetScreenMagnitude())
            {
                case Util.ScreenMagnitude.TABLET:
                    // Thickness is a struct, so these edits change the local copy that is
                    // returned; a uniform 10 becomes 25 on each side.
                    padding.Bottom = padding.Bottom * 2.5;
                    padding.Left = padding.Left * 2.5;
                    padding.Right = padding.Right * 2.5;
                    padding.Top = padding.Top * 2.5;
                    break;
                case Util.ScreenMagnitude.BIG:
                    padding.Bottom = padding.Bottom * 2;
                    padding.Left = padding.Left * 2;
                    padding.Right = padding.Right * 2;
                    padding.Top = padding.Top * 2;
                    break;
                case Util.ScreenMagnitude.SMALL:
                    // Only the presence of the parameter matters, not its value.
                    if (parameter != null)
                    {
                        padding.Bottom = padding.Bottom / 2;
                        padding.Left = 0;
                        padding.Right = 0;
                        padding.Top = padding.Top / 2;
                    }
                    break;
            }
            return padding;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the converter parameter rather than reversing the scaling.
            return parameter;
        }
    }
}
