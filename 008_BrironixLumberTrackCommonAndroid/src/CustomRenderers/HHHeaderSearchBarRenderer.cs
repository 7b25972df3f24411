/*
 * Registers the generic ViewRenderer for HHHeaderSearchBar, built with the global Forms context.
 * OnElementChanged only calls the base, so this renderer adds no behavior of its own.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHHeaderSearchBar), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHHeaderSearchBarRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHHeaderSearchBarRenderer : ViewRenderer
    {
        public HHHeaderSearchBarRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
        }
    }
}
