/*
 * Picks a footer font size from the screen magnitude: SMALL screens get the system Small named
 * size, and TABLET, BIG and MEDIUM get the Default size, each converted to inches by the display
 * service.
 */
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using Xamarin.Forms;
using XLabs.Forms.Services;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class TextFontSizeFooterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IDisplay display = Resolver.Resolve<IDisplay>();
            IFontManager fontManager = Resolver.Resolve<IFontManager>();

            // The parsed or fallback size is returned only when the magnitude matches none of the
            // cases below.
            double result = double.TryParse(value.ToString(), out result) ? result : display.HeightRequestInInches(fontManager.GetHeight(Font.SystemFontOfSize(NamedSize.Default)));

            Util.ScreenMagnitude magnitude = Util.GetScreenMagnitude();

            // For these four magnitudes the bound value is ignored entirely.
            switch (magnitude)
            {
                case Util.ScreenMagnitude.SMALL:
                    return display.HeightRequestInInches(fontManager.GetHeight(Font.SystemFontOfSize(NamedSize.Small)));
                case Util.ScreenMagnitude.TABLET:
                case Util.ScreenMagnitude.BIG:
                case Util.ScreenMagnitude.MEDIUM:
                    return display.HeightRequestInInches(fontManager.GetHeight(Font.SystemFontOfSize(NamedSize.Default)));
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
