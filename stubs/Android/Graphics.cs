// Stand-in for Mono.Android's Android.Graphics and Android.Text members the apps call: values only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Android.Graphics
{
    /// <summary>
    /// Android drawing and text types keep only the values they are given; filters, spans, bounds
    /// and drawing calls are accepted and dropped, and only a bitmap with pixels set yields image
    /// bytes.
    /// </summary>
    public struct Color
    {
        public Color(int argb) { ToArgb = argb; }
        public Color(int r, int g, int b) : this(unchecked((int)0xff000000) | (r << 16) | (g << 8) | b) { }
        public Color(int r, int g, int b, int a) : this((a << 24) | (r << 16) | (g << 8) | b) { }
        public int ToArgb { get; }
        public byte A => (byte)(ToArgb >> 24);
        public byte R => (byte)(ToArgb >> 16);
        public byte G => (byte)(ToArgb >> 8);
        public byte B => (byte)ToArgb;
        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color White => new Color(-1);
        public static Color Transparent => new Color(0);
        public static Color Gray => new Color(unchecked((int)0xff888888));
        public static Color Red => new Color(unchecked((int)0xffff0000));
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        /// <summary>
        /// Only hex is read, with or without '#', and a six-digit value gets an opaque alpha.
        /// Android also accepts colour names such as red, which throw FormatException here, and it
        /// requires the '#'.
        /// </summary>
        public static Color ParseColor(string s)
        {
            var h = s.TrimStart('#'); var v = uint.Parse(h, NumberStyles.HexNumber);
            return new Color(unchecked((int)(h.Length == 6 ? 0xff000000 | v : v)));
        }
        public static implicit operator int(Color c) => c.ToArgb;
        public override string ToString() => "#" + ToArgb.ToString("X8");
    }
    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface { Style = TypefaceStyle.Bold };
        public TypefaceStyle Style { get; private set; }
        public string Asset { get; private set; }
        /// <summary>
        /// The asset is not opened, so the path is only stored. Android throws for a font asset it
        /// cannot find.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface { Asset = path };
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style, Asset = family?.Asset };
    }
    [Flags] public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
    [Flags] public enum PaintFlags { UnderlineText = 8, StrikeThruText = 16, AntiAlias = 1 }
    public class Paint : Java.Lang.Object { public Color Color { get; set; } public Typeface Typeface { get; set; } public float TextSize { get; set; } public PaintFlags Flags { get; set; } public void SetTypeface(Typeface t) => Typeface = t; }
    public class Canvas : Java.Lang.Object { }
    public class ColorFilter : Java.Lang.Object { }
    public class ColorMatrix : Java.Lang.Object { public ColorMatrix() { } public ColorMatrix(float[] m) { } public void SetSaturation(float s) { } }
    public class ColorMatrixColorFilter : ColorFilter { public ColorMatrixColorFilter(ColorMatrix m) { } public ColorMatrixColorFilter(float[] m) { } }
    public class Point : Java.Lang.Object { public int X, Y; }
    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; }
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
    }
    public enum Format { Translucent = -3, Opaque = -1 }
    public class PorterDuff : Java.Lang.Object { public enum Mode { SrcIn = 5, SrcAtop = 9, Multiply = 13 } }
    public enum ImageFormatType { Jpeg = 256 }
    public partial class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Density { get; set; }
        public enum CompressFormat { Png, Jpeg }
        public static Bitmap CreateBitmap(int w, int h, Config c) => new Bitmap { Width = w, Height = h };
        /// <summary>
        /// The new bitmap has the requested size but none of the source's pixels, so compressing it
        /// writes nothing. Android copies the scaled image.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap b, int w, int h, bool filter) => new Bitmap { Width = w, Height = h };
        int[] pixels;
        public void SetPixel(int x, int y, int color) => (pixels ??= new int[Width * Height])[y * Width + x] = color;
        // A bitmap with pixels set is written as a PNG (BigGustave), whatever format is asked; one without pixels writes nothing.
        public bool Compress(CompressFormat f, int q, System.IO.Stream s)
        {
            if (pixels == null) return true;
            var png = BigGustave.PngBuilder.Create(Width, Height, true);
            for (int i = 0; i < pixels.Length; i++) { var c = new Color(pixels[i]); png.SetPixel(new BigGustave.Pixel(c.R, c.G, c.B, c.A, false), i % Width, i / Width); }
            png.Save(s);
            return true;
        }
        public void Recycle() { }
        public class Config : Java.Lang.Object { public static Config Argb8888 { get; } = new Config(); }
    }
    public static partial class BitmapFactory { public static Bitmap DecodeByteArray(byte[] d, int o, int l) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888); }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int Alpha { get; set; } = 255;
        public virtual void SetColorFilter(Color c, PorterDuff.Mode m) { }
        public virtual void SetColorFilter(ColorFilter f) { }
        public void SetBounds(int l, int t, int r, int b) { }
    }
    public class ColorDrawable : Drawable { public ColorDrawable(Color c) { Color = c; } public ColorDrawable() { } public Color Color { get; set; } }
    public class GradientDrawable : Drawable
    {
        public void SetColor(int c) { }
        public void SetCornerRadius(float r) { }
        public void SetStroke(int w, Color c) { }
        public void SetShape(ShapeType s) { }
    }
    public enum ShapeType { Rectangle = 0, Oval = 1 }
    public class StateListDrawable : Drawable { public void AddState(int[] states, Drawable d) { } }
    public class ShapeDrawable : Drawable { public ShapeDrawable(Shapes.Shape s) { } public Paint Paint { get; } = new Paint(); }
}
namespace Android.Graphics.Drawables.Shapes { public class Shape : Java.Lang.Object { } public class RectShape : Shape { } public class RoundRectShape : Shape { public RoundRectShape(float[] outer, Rect inset, float[] inner) { } } }

namespace Android.Text
{
    [Flags] public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
        TextFlagCapCharacters = 0x1000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000, TextFlagAutoCorrect = 0x8000, TextFlagMultiLine = 0x20000,
        TextFlagNoSuggestions = 0x80000, TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90, NumberVariationPassword = 0x10
    }
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }
    public interface IEditable : Java.Lang.ICharSequence { }
    public interface IInputFilter { }
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter { public InputFilterLengthFilter(int max) { Max = max; } public int Max { get; } }
    public interface ITextWatcher { void AfterTextChanged(IEditable s); void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after); void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count); }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; } public int Start { get; } public int BeforeCount { get; } public int AfterCount { get; }
    }
    public class AfterTextChangedEventArgs : EventArgs { public AfterTextChangedEventArgs(IEditable e) { Editable = e; } public IEditable Editable { get; } }
    public class SpannableString : Java.Lang.String, ISpannable
    {
        public SpannableString(string s) : base(s) { }
        public SpannableString(Java.Lang.ICharSequence s) : base(s?.ToString()) { }
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
    }
    public interface ISpannable : Java.Lang.ICharSequence { }
    public class SpannableStringBuilder : Java.Lang.Object, IEditable, ISpannable
    {
        readonly System.Text.StringBuilder sb;
        public SpannableStringBuilder(string s = "") { sb = new System.Text.StringBuilder(s); }
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public SpannableStringBuilder Append(string s) { sb.Append(s); return this; }
        public override string ToString() => sb.ToString();
        public IEnumerator<char> GetEnumerator() => sb.ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
        public static Java.Lang.ICharSequence ConcatFormatted(params Java.Lang.ICharSequence[] parts) => new Java.Lang.String(string.Concat(parts.Select(p => p?.ToString())));
        public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
    }
}

namespace Android.Text.Method
{
    public interface IKeyListener { InputTypes InputType { get; } }
    public interface ITransformationMethod { }
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod(); }
    public class SingleLineTransformationMethod : Java.Lang.Object, ITransformationMethod { public static SingleLineTransformationMethod Instance { get; } = new SingleLineTransformationMethod(); }
    public abstract class NumberKeyListener : Java.Lang.Object, IKeyListener
    {
        public abstract InputTypes InputType { get; }
        protected abstract char[] GetAcceptedChars();
    }
    public class DigitsKeyListener : NumberKeyListener
    {
        readonly string digits;
        DigitsKeyListener(string d) { digits = d; }
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted);
        /// <summary>
        /// Android's DigitsKeyListener adds the signed and decimal flags to its input type. Here
        /// InputType stays ClassNumber whatever is passed.
        /// </summary>
        public static DigitsKeyListener GetInstance(bool sign, bool dec) => new DigitsKeyListener("0123456789" + (sign ? "-" : "") + (dec ? "." : ""));
        public override InputTypes InputType => InputTypes.ClassNumber;
        protected override char[] GetAcceptedChars() => digits.ToCharArray();
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { public virtual void UpdateDrawState(TextPaint tp) { } }
    public abstract class MetricAffectingSpan : CharacterStyle { public virtual void UpdateMeasureState(TextPaint p) { } }
    public class TypefaceSpan : MetricAffectingSpan { public TypefaceSpan(string family) { Family = family; } public string Family { get; } }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Android.Graphics.Color c) { ForegroundColor = c; } public int ForegroundColor { get; } }
    public class RelativeSizeSpan : MetricAffectingSpan { public RelativeSizeSpan(float p) { } }
}
namespace Android.Text { public class TextPaint : Android.Graphics.Paint { } }
