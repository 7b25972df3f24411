/*
 * Renders HHIconLabel and switches the native TextView to the typeface from
 * FontManager.GetFATypeface unless the text is one ordinary character.
 */
using Android.Graphics;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHIconLabel), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHIconLabelRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHIconLabelRenderer : LabelRenderer
    {
        
        public HHIconLabelRenderer() : base(Forms.Context)
        {
           
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && this.Control != null)
            {
                var view = this.Control;
                var text = view.Text;

                // Only a single character below U+F000 keeps the default typeface. Example: "A"
                // returns here, while "", "AB" and a lone U+F00C all get the icon typeface.
                if (text.Length <= 1 && text.Length != 0 && text[0] < 0xF000)
                {
                    return;
                }

                Typeface faTypeface = FontManager.GetFATypeface();
                view.Typeface = faTypeface;
              
            }
        }
    }
}
