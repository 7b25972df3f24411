using System;
using System.Linq;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool EqualsNoCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The messages of the innermost exceptions, one a line (all of them for an aggregate).
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            if (exception is AggregateException aggregate)
                return string.Join(Environment.NewLine, aggregate.Flatten().InnerExceptions.Select(e => e.GetBaseException().Message).Distinct());
            return exception?.GetBaseException().Message;
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// Focuses the element once the UI thread is free, so a page being shown can take it.
        /// </summary>
        public static void SetFocus(this VisualElement element) => Device.BeginInvokeOnMainThread(() => element.Focus());
    }
}
