// Stand-in for SignaturePad's Xamarin.Controls.SignaturePadView (Android): keeps the strokes drawn on it (touches) and makes a picture of them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using AColor = Android.Graphics.Color;

namespace Xamarin.Controls
{
    /// <summary>
    /// Strokes are kept as point arrays but nothing is drawn on screen, and the color properties
    /// are only stored, unlike the real view, which paints the strokes, line and labels with them.
    /// </summary>
    public class SignaturePadView : Android.Widget.RelativeLayout
    {
        readonly List<PointF[]> strokes = new List<PointF[]>();
        public SignaturePadView(Context context) : base(context) { }
        public event EventHandler Cleared;
        public AColor SignatureLineColor { get; set; }
        public AColor StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public AColor CaptionTextColor { get; set; }
        public AColor ClearLabelTextColor { get; set; }
        public AColor SignaturePromptTextColor { get; set; }
        public bool IsBlank => strokes.Count == 0;
        public PointF[][] Strokes => strokes.Select(s => s.ToArray()).ToArray();
        public void LoadStrokes(PointF[][] loaded) { strokes.Clear(); strokes.AddRange(loaded.Where(s => s != null && s.Length > 0)); }
        public void Clear() { strokes.Clear(); Cleared?.Invoke(this, EventArgs.Empty); }
        // A finger down starts a stroke; moving and lifting it add points to that stroke.
        public override bool OnTouchEvent(Android.Views.MotionEvent e)
        {
            var p = new PointF(e.GetX(), e.GetY());
            if (e.Action == Android.Views.MotionEventActions.Down) strokes.Add(new[] { p });
            else if (strokes.Count > 0 && e.Action != Android.Views.MotionEventActions.Cancel) strokes[strokes.Count - 1] = strokes[strokes.Count - 1].Append(p).ToArray();
            return true;
        }
        /// <summary>A picture of the strokes, of the given size (scaled when shouldCrop is false).</summary>
        public Android.Graphics.Bitmap GetImage(AColor strokeColor, AColor fillColor, SizeF size, bool shouldCrop, bool keepAspectRatio)
        {
            var bmp = Android.Graphics.Bitmap.CreateBitmap(Math.Max((int)Math.Ceiling(size.Width), 1), Math.Max((int)Math.Ceiling(size.Height), 1), Android.Graphics.Bitmap.Config.Argb8888);
            var all = strokes.SelectMany(s => s).ToList();
            float x0 = shouldCrop && all.Count > 0 ? all.Min(p => p.X) : 0, y0 = shouldCrop && all.Count > 0 ? all.Min(p => p.Y) : 0;
            float sx = shouldCrop || all.Count == 0 ? 1 : bmp.Width / Math.Max(all.Max(p => p.X) + 1, 1), sy = shouldCrop || all.Count == 0 ? 1 : bmp.Height / Math.Max(all.Max(p => p.Y) + 1, 1);
            if (keepAspectRatio) sx = sy = Math.Min(sx, sy);
            for (int y = 0; y < bmp.Height; y++) for (int x = 0; x < bmp.Width; x++) bmp.SetPixel(x, y, fillColor);
            foreach (var s in strokes)
                for (int i = 0; i < s.Length; i++)
                {
                    PointF a = s[Math.Max(i - 1, 0)], b = s[i];
                    // Each stroke is plotted as one-pixel dots that ignore StrokeWidth, where the
                    // real pad draws lines of the stroke width.
                    int n = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X) * sx, Math.Abs(b.Y - a.Y) * sy)) + 1;
                    for (int k = 0; k <= n; k++)
                    {
                        int x = (int)((a.X + (b.X - a.X) * k / n - x0) * sx), y = (int)((a.Y + (b.Y - a.Y) * k / n - y0) * sy);
                        if (x >= 0 && y >= 0 && x < bmp.Width && y < bmp.Height) bmp.SetPixel(x, y, strokeColor);
                    }
                }
            return bmp;
        }
    }
}
