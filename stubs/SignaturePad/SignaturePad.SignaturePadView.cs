// Stand-in for SignaturePad's older Android view, SignaturePad.SignaturePadView: keeps the strokes touched on it and draws them into a picture.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Views;
using AColor = Android.Graphics.Color;
using Bitmap = Android.Graphics.Bitmap;

namespace SignaturePad
{
    public class SignaturePadView : Android.Widget.RelativeLayout
    {
        readonly List<List<PointF>> strokes = new List<List<PointF>>();
        public SignaturePadView(Context context) : base(context) { }
        public new AColor BackgroundColor { get => base.BackgroundColor; set => SetBackgroundColor(value); }
        public AColor SignatureLineColor { get; set; }
        public AColor StrokeColor { get; set; }
        public float StrokeWidth { get; set; } = 2f;
        public bool IsBlank => strokes.Count == 0;
        public PointF[] Points => strokes.SelectMany(s => s).ToArray();
        // As SignaturePad's LoadPoints: PointF.Empty separates the strokes; no points keeps the pad as it is.
        public void LoadPoints(PointF[] points)
        {
            if (points == null || points.Length == 0) return;
            strokes.Clear();
            strokes.Add(new List<PointF>());
            foreach (var p in points) if (p.IsEmpty) strokes.Add(new List<PointF>()); else strokes.Last().Add(p);
            strokes.RemoveAll(s => s.Count == 0);
        }

        // A finger down starts a stroke; moving and lifting it add points to that stroke.
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down) strokes.Add(new List<PointF>());
            if (strokes.Count > 0 && e.Action != MotionEventActions.Cancel) strokes.Last().Add(new PointF(e.GetX(), e.GetY()));
            base.OnTouchEvent(e);
            return true;
        }

        /// <summary>The strokes in strokeColor on fillColor, over the whole pad or, with shouldCrop (or a pad never laid out), over the strokes alone.</summary>
        public Bitmap GetImage(AColor strokeColor, AColor fillColor, bool shouldCrop, bool keepAspectRatio)
        {
            var pts = Points;
            float r = Math.Max(StrokeWidth / 2, 0.5f), x0 = 0, y0 = 0;
            int w = Width, h = Height;
            if (pts.Length > 0 && (shouldCrop || w <= 0 || h <= 0))
            {
                x0 = pts.Min(p => p.X) - r - 1; y0 = pts.Min(p => p.Y) - r - 1;
                w = (int)Math.Ceiling(pts.Max(p => p.X) + r + 1 - x0); h = (int)Math.Ceiling(pts.Max(p => p.Y) + r + 1 - y0);
            }
            var bmp = Bitmap.CreateBitmap(Math.Max(w, 1), Math.Max(h, 1), Bitmap.Config.Argb8888);
            w = bmp.Width; h = bmp.Height;
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) bmp.SetPixel(x, y, fillColor);
            foreach (var s in strokes)
                for (int i = 0; i < s.Count; i++)
                {
                    PointF a = s[Math.Max(i - 1, 0)], b = s[i];
                    int n = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)) * 2) + 1;
                    for (int k = 0; k <= n; k++)
                    {
                        float cx = a.X + (b.X - a.X) * k / n - x0, cy = a.Y + (b.Y - a.Y) * k / n - y0;
                        for (int y = (int)Math.Floor(cy - r); y <= (int)Math.Ceiling(cy + r); y++)
                            for (int x = (int)Math.Floor(cx - r); x <= (int)Math.Ceiling(cx + r); x++)
                                if (x >= 0 && y >= 0 && x < w && y < h && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r + 0.25f) bmp.SetPixel(x, y, strokeColor);
                    }
                }
            return bmp;
        }
    }
}
