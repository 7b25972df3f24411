/*
 * Strips the minimum width and padding from every IconButton's native button, and gives the button
 * the activity's icon typeface when its text is at most one character long.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.IconButton), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.IconButtonCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
    {
        class IconButtonCustomRenderer : ButtonRenderer
        {
            public IconButtonCustomRenderer(Context context) : base(context)
            {
            }

            protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
            {
                base.OnElementChanged(e);

                global::Android.Widget.Button button = Control;
                string text = button.Text;
                // Width and padding are cleared before the text check, so buttons with labels lose
                // them too. The check reduces to a length above one: "OK" keeps its font, while
                // empty or one-character text gets the icon typeface.
                button.SetMinimumWidth(0);
                button.SetPadding(0, 0, 0, 0);

                // if it has text or it is a contextual command button then don't apply the icon font.
                if (text.Length > 1 || (text.Length > 1 && text[0] < 61440))
                {
                    return;
                }

                BaseActivity activity = (BaseActivity)Xamarin.Forms.Forms.Context;
                button.Typeface = activity.TypefaceStyle;
            }
        }
    }
