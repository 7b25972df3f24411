// Stand-in for AutoFit's Grantland.Widget.AutofitHelper: keeps a TextView's text on one line by lowering its text size (down to 8) when the text outgrows the view's width.
using System;
using Android.Widget;

namespace Grantland.Widget
{
    public class AutofitHelper
    {
        const float GlyphWidth = 0.6f, MinTextSize = 8;
        readonly TextView view;
        readonly float maxTextSize;

        AutofitHelper(TextView view)
        {
            this.view = view;
            maxTextSize = view.TextSize;
            view.TextChanged += (s, e) => Refit();
            view.LayoutChange += (s, e) => Refit();
            Refit();
        }

        public static AutofitHelper Create(TextView view) => view == null ? null : new AutofitHelper(view);

        void Refit()
        {
            var width = view.Width - view.PaddingLeft - view.PaddingRight;
            var length = view.Text?.Length ?? 0;
            if (width <= 0 || length == 0) return;
            var density = view.Resources?.DisplayMetrics?.ScaledDensity ?? 1;
            view.TextSize = Math.Max(MinTextSize, Math.Min(maxTextSize, width / (length * GlyphWidth * density)));
        }
    }
}
