/*
 * Inverts AlternateCellColorListViewContentConverter by calling its ConvertBack for Convert and
 * the reverse, so even rows get the dark color and odd rows white.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class AlternateCellNegateColorListViewContentConverter : IValueConverter
    {
        private AlternateCellColorListViewContentConverter converter;

        public AlternateCellNegateColorListViewContentConverter()
        {
            // The inner converter reads its color resource here, so constructing this one has the
            // same resource requirement.
            converter = new AlternateCellColorListViewContentConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.ConvertBack(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.Convert(value, targetType, parameter, culture);
        }
    }
}
