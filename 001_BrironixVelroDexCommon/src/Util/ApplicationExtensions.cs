using System;
using System.ComponentModel;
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
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static T ToVelroDexApplication<T>(this Xamarin.Forms.Application application) where T : Xamarin.Forms.Application => (T)application;
    }
}
