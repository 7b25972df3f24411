/*
 * Registers a plain FrameRenderer for HHIconEntryCateg, so on Android that control draws exactly
 * as a Frame, with no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHIconEntryCateg), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.EntryRendererCateg))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class EntryRendererCateg : FrameRenderer
    {
        public EntryRendererCateg() : base(Xamarin.Forms.Forms.Context)
        {

        }
    }
}
