/*
 * Registered for every Xamarin.Forms Button, this renderer turns off the native all-caps text
 * transformation so button labels appear in the case they were written.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.ButtonNativeRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class ButtonNativeRenderer : ButtonRenderer, ICustomRendererDroid
    {
        public ButtonNativeRenderer() : base(Forms.Context)
        {
        }

        public void SendKeyCommand(Keycode keyCode, KeyEvent e)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // Placed after the base call because the native button only exists once
            // base.OnElementChanged has created it.
            this.Control.SetAllCaps(false);
        }
    }
}
