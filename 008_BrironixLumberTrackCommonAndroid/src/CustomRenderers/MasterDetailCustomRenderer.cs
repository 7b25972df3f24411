/*
 * Replaces the renderer for every MasterDetailPage. During construction it marks the view as not
 * explicitly focusable and sets BeforeDescendants, so the container is offered focus before any of
 * its children.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Brironix.LumberTrack.Common.Android.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.MasterDetailPage), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.MasterDetailCustomRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class MasterDetailCustomRenderer : MasterDetailRenderer
    {
        public MasterDetailCustomRenderer(Context context) : base(context)
        {
            this.SetExplicitFocusable(false);
            DescendantFocusability = DescendantFocusability.BeforeDescendants;
        }
    }
}
