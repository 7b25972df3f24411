/*
 * Extends WebView with a bindable string Uri property that bindings and styles can target.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Utils
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(CustomWebView), defaultValue: default(string));

        /// <summary>
        /// Backed by UriProperty through GetValue and SetValue; when never set, it returns null,
        /// the registered default.
        /// </summary>
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
