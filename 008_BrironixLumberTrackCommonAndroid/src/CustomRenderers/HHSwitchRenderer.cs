/*
 * Restyles every HHSwitch on Android: the native switch shows YES and NO as its on and off labels
 * and is stretched vertically.
 */
using Android.Content;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHSwitch), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHSwitchRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    /// <summary>
    /// Renderer for HHSwitch
    /// </summary>
    public class HHSwitchRenderer : SwitchRenderer
    {
        /// <inheritdoc />
        /// <summary>
        /// Called when switch in element changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.TextOn = "YES";
                Control.TextOff = "NO";
                // 1.2 scales the height by 20% around the view's pivot, which by default is its
                // centre, without changing its layout size.
                Control.ScaleY = 1.2f;
            }
        }
    }
}
