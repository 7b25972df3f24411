/*
 * Loads the bundled FontAwesome font file from the app assets as a Typeface, creating a new one on
 * each call.
 */
using Android.Graphics;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public class FontManager
    {
        public static Typeface GetFATypeface()
        {
            return Typeface.CreateFromAsset(Forms.Context.ApplicationContext.Assets, "fontawesome-webfont.ttf");
        }
    }
}
