/*
 * Renders Xamarin.Forms NavigationPage on Android through the stock NavigationRenderer. It is
 * built with the static Forms.Context and hooks the page's Pushed event whenever an element is
 * attached.
 */
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.NavigationPage), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.NavigationPageRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class NavigationPageRenderer : NavigationRenderer
    {
        public NavigationPageRenderer() 
            : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            // Element is the newly attached page; when it is null, nothing is subscribed.
            if (Element != null)
            {
                Element.Pushed += Element_Pushed;
                var activity = Forms.Context as Activity;
                var actionBar = activity.ActionBar;
            }
        }

        void Element_Pushed(object sender, NavigationEventArgs e)
        {
            // Forms.Context is cast with "as", so the result is null when that context is not an
            // Activity.
            var activity = Forms.Context as Activity;
            var actionBar = activity.ActionBar;
        }
    }
}
