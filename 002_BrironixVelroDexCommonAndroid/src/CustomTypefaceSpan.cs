using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>A span that draws its text with the given typeface and colour (the icon-font glyphs).</summary>
    public class CustomTypefaceSpan : TypefaceSpan
    {
        readonly Typeface typeface;
        readonly Color color;

        public CustomTypefaceSpan(string family, Typeface typeface, Color color) : base(family)
        {
            this.typeface = typeface;
            this.color = color;
        }

        public override void UpdateDrawState(TextPaint paint) { paint.SetTypeface(typeface); paint.Color = color; }

        public override void UpdateMeasureState(TextPaint paint) => paint.SetTypeface(typeface);
    }
}
