/*
 * Replaces the renderer for every Forms MasterDetailPage. The constructor turns off explicit
 * focusability through an extension helper, and element changes go straight to the base renderer.
 */
using Android.Content;
using Android.Views;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.MasterDetailPage), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.MasterDetailPageCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class MasterDetailPageCustomRenderer : MasterDetailRenderer
    {
        public MasterDetailPageCustomRenderer(Context context) : base(context)
        {
            AndroidExtensions.SetExplicitFocusable(this, false);
        }

        /// <summary>
        /// Adds nothing beyond the base call.
        /// </summary>
        protected override void OnElementChanged(Xamarin.Forms.VisualElement oldElement, Xamarin.Forms.VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);
        }
    }
}
