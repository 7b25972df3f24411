/*
 * Maps a BTDeviceType to the string stored under a per-type application resource key. The
 * conversion is one-way, and ConvertBack throws.
 */
using System;
using Brironix.LumberTrack.Common.UI.Objects;
using Xamarin.Forms;
using System.Globalization;

namespace Brironix.LumberTrack.Common.UI.Converters
{
    public class DeviceTypeConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string ret = string.Empty;
            // The value is unboxed directly as BTDeviceType, so the binding must supply that enum;
            // Computer, Laptop and Phone each get their own key.
            switch ((BTDeviceType)value)
            {
                case BTDeviceType.Computer:
                    ret = Application.Current.Resources["fa-desktop"].ToString();
                    break;
                case BTDeviceType.Laptop:
                    ret = Application.Current.Resources["fa-laptop"].ToString();
                    break;
                case BTDeviceType.Phone:
                    ret = Application.Current.Resources["fa-mobile"].ToString();
                    break;
                case BTDeviceType.Unknown:
                // Unknown and any value outside the named cases share the fallback resource key.
                default:
                    ret = Application.Current.Resources["fa-question-circle-o"].ToString();
                    break;
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
