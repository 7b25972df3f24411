/*
 * Colors HHViewCell rows alternately by the position of the cell's BindingContext in the
 * ItemsSource of an HHListView passed as the converter parameter. Convert gives white for even
 * indexes and the teal resource for odd ones; ConvertBack gives the reverse.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class AlternateCellColorListViewContentConverter : IValueConverter
    {
        private Color ret;
        private Color darkColor;
        private Color lightColor;

        public AlternateCellColorListViewContentConverter()
        {
            // Reads the application resource at construction, so the resource must be defined
            // before the converter is created.
            this.darkColor = Color.FromHex(Application.Current.Resources["str-CepicorTeal"].ToString());
            this.lightColor = Color.White;
        }

        private void Validate(object value, object parameter)
        {
            // The value's exact type must be HHViewCell and the parameter's exact type HHListView;
            // subclasses of either are rejected as well.
            if (value.GetType() != typeof(HHViewCell))
            {
                throw new Exception($"{GetType().Name} should be used only in a HHViewCell element");
            }
            if (parameter == null || (parameter?.GetType() != (typeof(HHListView))))
            {
                throw new Exception($"No {typeof(HHListView).Name} parameter has been provided in {GetType().Name} converter");
            }
        }

        private int CalculateIndex(object value, object parameter)
        {
            ret = lightColor;

            IList ds = ((parameter as ListView)?.ItemsSource as IList);
            // A missing or non-IList ItemsSource yields index 0, which is light; an item not in
            // the list gives IndexOf -1, and -1 % 2 is -1, so it takes the odd color.
            return ds?.IndexOf((value as HHViewCell)?.BindingContext) ?? 0;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Validate(value, parameter);
            ret = CalculateIndex(value, parameter) % 2 == 0 ? lightColor : darkColor;
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            Validate(value, parameter);
            ret = (CalculateIndex(value, parameter) % 2 == 0 ? darkColor : lightColor);
            return ret;
        }
    }
}
