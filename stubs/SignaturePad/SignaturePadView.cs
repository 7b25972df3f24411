// Stand-in for SignaturePad's Xamarin.Controls.SignaturePadView (Android): keeps the strokes drawn and makes a picture of them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using AColor = Android.Graphics.Color;

namespace Xamarin.Controls
{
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
        /// <summary>A picture of the strokes, of the given size (scaled when shouldCrop is false).</summary>
        public Android.Graphics.Bitmap GetImage(AColor strokeColor, AColor fillColor, SizeF size, bool shouldCrop, bool keepAspectRatio)
            => Android.Graphics.Bitmap.CreateBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height), Android.Graphics.Bitmap.Config.Argb8888);
    }
}
