/*
 * Defines an Android platform effect whose attach, detach and property-change hooks add nothing
 * beyond the base class, so applying it leaves the native control as it is.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AView = Android.Views.View;
using AApplication = Android.App.Application;
using Xamarin.Forms.Platform.Android;

namespace Brironix.VelroDex.Common.Android.Effects
{
    public class VelroDexEntryEffects : PlatformEffect
    {
        protected override void OnAttached()
        {

        }

        protected override void OnDetached()
        {

        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            
        }



    }
}
