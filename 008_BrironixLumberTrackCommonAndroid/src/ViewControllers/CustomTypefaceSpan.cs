using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace Brironix.LumberTrack.Common.Android.ViewControllers
{
    /// <summary>
    /// Span that draws its text with the given typeface and colour (menu icons of the icon font).
    /// </summary>
    public class CustomTypefaceSpan : TypefaceSpan
    {
        private readonly Typeface typeface;
        private readonly Color color;

        public CustomTypefaceSpan(string family, Typeface typeface, Color color) : base(family)
        {
            this.typeface = typeface;
            this.color = color;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            Apply(ds);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            Apply(paint);
        }

        private void Apply(Paint paint)
        {
            paint.SetTypeface(typeface);
            paint.Color = color;
        }
    }
}
