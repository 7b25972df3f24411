/*
 * Registers a renderer for InputModeAdjusterView that adds nothing of its own; all of its
 * behaviour comes from SoftInputModeAdjustBaseRenderer, specialised for that view type.
 */
using Android.Content;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.UI;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.InputModeAdjusterView), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.InputModeAdjusterViewCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class InputModeAdjusterViewCustomRenderer : SoftInputModeAdjustBaseRenderer<InputModeAdjusterView>
    {
        public InputModeAdjusterViewCustomRenderer(Context context) : base(context)
        {
        }
    }
}
