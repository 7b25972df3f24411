/*
 * Sizes an indicator from a numeric binding value, halving it on SMALL and MEDIUM screens and
 * leaving other screen magnitudes as they are.
 */
using System;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Forms.Services;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class IconIndicatorSizeScreenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IDisplay display = Resolver.Resolve<IDisplay>();
            IFontManager fontManager = Resolver.Resolve<IFontManager>();

            // Non-numeric input falls back to the default system font height, expressed in inches
            // by the display service.
            double result = double.TryParse(value.ToString(), out result) ? result : display.HeightRequestInInches(fontManager.GetHeight(Font.SystemFontOfSize(NamedSize.Default)));

            Util.ScreenMagnitude magnitude = Util.GetScreenMagnitude();

            if (magnitude == Util.ScreenMagnitude.SMALL ||
                magnitude == Util.ScreenMagnitude.MEDIUM)
            {
                // For example, a value of 24 becomes 12 on a SMALL or MEDIUM screen.
                result = result * 0.5;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
