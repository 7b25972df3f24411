using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Brironix.VelroDex.Common.Util
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The [Description] text of an enum value, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // Alias members (SalesOrder = Order) share one value: the one that has a description is used.
            var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => Equals(f.GetValue(null), value)).OrderBy(f => f.GetCustomAttribute<DescriptionAttribute>() == null).FirstOrDefault();
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static T ToVelroDexApplication<T>(this Xamarin.Forms.Application application) where T : Xamarin.Forms.Application => (T)application;
    }
}
