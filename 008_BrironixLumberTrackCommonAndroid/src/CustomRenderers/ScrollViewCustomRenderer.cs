/*
 * Replaces the renderer for every Xamarin.Forms ScrollView. After the base setup it calls
 * SetExplicitFocusable(false), the same call HHListViewRenderer makes on its list renderer.
 */
using Android.Runtime;
using Android.Views;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.ScrollViewCustomRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class ScrollViewCustomRenderer : ScrollViewRenderer
    {
        public ScrollViewCustomRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
            // Runs on every element change, after the base renderer has done its own setup.
            this.SetExplicitFocusable(false);
        }
    }
}
