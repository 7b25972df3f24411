/*
 * Renders every HHContentPage with the standard page renderer. Each time an element is attached,
 * after base setup, it calls the SetExplicitFocusable(false) extension on the native page. The
 * constructor ignores its context argument and passes the global Forms context to the base
 * instead.
 */
using System.Runtime.InteropServices.ComTypes;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Pages.HHContentPage), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHContentPageRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHContentPageRenderer : PageRenderer
    {
        public HHContentPageRenderer(global::Android.Content.Context context) : base(Xamarin.Forms.Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            this.SetExplicitFocusable(false);
        }
    }
}
