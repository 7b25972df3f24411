/*
 * Colors plain ViewCell rows white or with the green resource by item index in the ListView
 * parameter's ItemsSource; grouped lists and null inputs stay white.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class AlternateCellColorListViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color ret = Color.White;
            if (value != null && parameter != null && !((ListView)parameter).IsGroupingEnabled)
            {
                IList ds = ((parameter as ListView)?.ItemsSource as IList);
                // Indexes 0, 2 and so on stay white, while 1, 3 and so on turn green; an item that
                // is not found gives -1, whose remainder is -1, so it turns green too.
                int index = ds?.IndexOf((value as ViewCell)?.BindingContext) ?? 0;

                ret = index % 2 == 0 ? Color.White : Color.FromHex((string)Xamarin.Forms.Application.Current.Resources["str-epiColor-green1"]);
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
