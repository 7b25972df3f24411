/*
 * Wraps an Android NumberPicker in a vertical LinearLayout and restyles it: its text color follows
 * focus and scrolling, and gaining focus plays a short scale pulse. Colors come from the
 * Xamarin.Forms application resources. The wheel color is changed through Java reflection on
 * NumberPicker's private selector paint field, together with the color of the picker's child
 * EditText. The static helpers are public, so other controls, such as the time picker dialog, can
 * style pickers they do not wrap. Native focus, value and touch events are re-raised through this
 * class's own events with the wrapper as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using Java.Lang;
using LinearLayout = Android.Widget.LinearLayout;
using View = Android.Views.View;

namespace Brironix.VelroDex.Common.Android.Controls
{
    internal class VelroDexNumberPicker : LinearLayout, IVelroDexNativeControl<NumberPicker>, INumberPicker
    {
        private readonly string orangeColor = Xamarin.Forms.Application.Current.Resources["brironixOrange"].ToString();
        /// <summary>
        /// Fallback for the original font color when no color string is given.
        /// </summary>
        private readonly string grayColor = Xamarin.Forms.Application.Current.Resources["PickerTextColor"].ToString();
        private Color? originalFontColor;
        private NumberPicker numberPicker;
        public event EventHandler<View.FocusChangeEventArgs> FocusChanged;
        public event EventHandler<NumberPicker.ValueChangeEventArgs> ValueChanged;
        public event EventHandler<View.TouchEventArgs> NumberPickerTouch; 

        public Color FontColor { get; set; }
        /// <summary>
        /// This and DefaultFontColor look up the resource on every access, so a changed application
        /// resource takes effect at the next focus or scroll.
        /// </summary>
        public Color FocusedFontColor => GetFocusedFontColor();
        public Color DefaultFontColor => Color.ParseColor(Xamarin.Forms.Application.Current.Resources["PickerTextColor"].ToString());
        /// <summary>
        /// The selected index into the displayed items, not the item text.
        /// </summary>
        public int Value => numberPicker.Value;
        /// <summary>
        /// Write-only; it passes the listener straight to the native picker.
        /// </summary>
        public View.IOnKeyListener KeyListener { set => numberPicker.SetOnKeyListener(value); }
        public NumberPicker NativeControl => numberPicker;

        public static global::Android.Graphics.Color GetFocusedFontColor()
        {
            return global::Android.Graphics.Color.ParseColor(Xamarin.Forms.Application.Current.Resources["brironixWatermelon"].ToString());
        }

        public static global::Android.Graphics.Color GetDefaultFontColor()
        {
            return global::Android.Graphics.Color.ParseColor(Xamarin.Forms.Application.Current.Resources["PickerTextColor"].ToString());
        }

        /// <summary>
        /// Builds a new native picker filled with items; the key listener is attached only when
        /// there are items.
        /// </summary>
        public VelroDexNumberPicker(Context context, IList<string> items, int selectedIndex = 0, View.IOnKeyListener keyListener = null) : base(context)
        {
            CreateNativeControl(context, items, selectedIndex, keyListener);
        }

        /// <summary>
        /// Same as the first constructor, but records fontColor as the original color instead of
        /// the gray resource.
        /// </summary>
        public VelroDexNumberPicker(Context context, IList<string> items, int selectedIndex, string fontColor) : base(context)
        {
            CreateNativeControl(context, items, selectedIndex, null, fontColor);
        }

        /// <summary>
        /// Adopts an existing native picker without adding it as a child of this layout; unlike the
        /// item constructors, it also allows focus in touch mode.
        /// </summary>
        public VelroDexNumberPicker(Context context, NumberPicker nativeNumberPicker, bool formatWhenFocused) : base(context)
        {
            numberPicker = nativeNumberPicker;
            numberPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            ColoredWhenFocused = formatWhenFocused;

            numberPicker.Focusable = true;
            numberPicker.FocusableInTouchMode = true;
            numberPicker.FocusChange += OnNumberPickerFocusChanged;
            numberPicker.ValueChanged += OnValueChanged;
            numberPicker.Scroll += OnNumberPickerScroll;

            // Reads the color from the picker's EditText, so that child must already exist.
            originalFontColor = NumberPickerTextColor;
            numberPicker.Touch += OnNumberPickerTouch;

            Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// When false, a focused picker keeps the default color, and only the scale pulse shows
        /// focus.
        /// </summary>
        public bool ColoredWhenFocused { get; set; }

        private void OnNumberPickerTouch(object sender, View.TouchEventArgs e)
        {
            // With no NumberPickerTouch subscriber the touch is left to the native picker, so it
            // still scrolls.
            if (NumberPickerTouch == null)
            {
                e.Handled = false;
                return;
            }

            // A subscriber then decides, through e.Handled, whether the native picker still
            // processes the touch.
            NumberPickerTouch.Invoke(this, e);
        }

        private void OnValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        private void CreateNativeControl(Context context, IList<string> items, int selectedIndex, View.IOnKeyListener keyListener, string fontColor = "")
        {
            numberPicker = new NumberPicker(Context);
            // Blocking descendant focus keeps the inner EditText from taking focus, so focus and
            // key events land on the picker itself.
            numberPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            SetNumberPickerTextColor(numberPicker, GetDefaultFontColor());

            if (items != null && items.Any())
            {
                // The range is set before the displayed values so that it matches their count; for
                // example, three items give 0..2, and selectedIndex 1 shows the second item.
                numberPicker.MaxValue = items.Count - 1;
                numberPicker.MinValue = 0;
                numberPicker.SetDisplayedValues(items.ToArray());
                numberPicker.Value = selectedIndex;
                // With no wrapping, scrolling stops at the first and last item.
                numberPicker.WrapSelectorWheel = false;

                numberPicker.Focusable = true;
                numberPicker.FocusChange += OnNumberPickerFocusChanged;
                numberPicker.ValueChanged += OnValueChanged;
                numberPicker.Scroll += OnNumberPickerScroll;
                numberPicker.Touch += OnNumberPickerTouch;

                // An empty fontColor, which is the default, falls back to the gray picker
                // resource.
                originalFontColor = fontColor == string.Empty ? global::Android.Graphics.Color.ParseColor(grayColor) : global::Android.Graphics.Color.ParseColor(fontColor);

                if (keyListener != null)
                {
                    numberPicker.SetOnKeyListener(keyListener);
                }
            }
            else
            {
                // Null or empty items give one blank entry at value 0 and no event handlers, so
                // this picker never raises FocusChanged, ValueChanged or NumberPickerTouch.
                numberPicker.MaxValue = 0;
                numberPicker.MinValue = 0;
                numberPicker.SetDisplayedValues(new[] { "   " });
                numberPicker.Value = 0;
            }
            Orientation = Orientation.Vertical;
            AddView(numberPicker);
        }

        private void OnNumberPickerScroll(object sender, NumberPicker.ScrollEventArgs e)
        {
            OnNumberPickerScroll((NumberPicker)sender, e);
        }

        public static void OnNumberPickerScroll(NumberPicker numberPicker, NumberPicker.ScrollEventArgs e)
        {
            // Only an active finger drag shows the focused color; the idle and fling states return
            // to the default.
            SetNumberPickerTextColor(numberPicker, e.ScrollState == NumberPickerScrollState.TouchScroll ? GetFocusedFontColor() : GetDefaultFontColor());
        }

        private void OnNumberPickerFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // Subscribers hear about the change before the picker is recolored and animated.
            FocusChanged?.Invoke(this, e);

            OnNumberPickerFocusChanged(numberPicker, this, ColoredWhenFocused, FontColor, e);
        }

        /// <summary>
        /// Shared with the time picker dialog; numberPickerImplementation supplies the focused and
        /// default colors.
        /// </summary>
        public static void OnNumberPickerFocusChanged(NumberPicker numberPicker, INumberPicker numberPickerImplementation, bool coloredWhenFocused, Color numberPickerTextColor, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Two 20 ms scales about the center: one shrinks to 90 percent, the other grows
                // back starting at 20 ms, so gaining focus gives a 40 ms pulse.
                Animation animation0 = new ScaleAnimation(1, 0.9f, 1, 0.9f,
                Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                animation0.Duration = 20;

                Animation animation1 = new ScaleAnimation(0.9f, 1, 0.9f, 1,
                Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                animation1.Duration = 20;
                animation1.StartOffset = 20;

                SetNumberPickerTextColor(numberPicker,
                    coloredWhenFocused ?
                      numberPickerImplementation.FocusedFontColor :
                      numberPickerImplementation.DefaultFontColor);

                // true makes both animations use the set's linear interpolator.
                AnimationSet animationSet = new AnimationSet(true);
                animationSet.Interpolator = new LinearInterpolator();
                animationSet.AddAnimation(animation0);
                animationSet.AddAnimation(animation1);
                numberPicker.StartAnimation(animationSet);
            }
            else
            {
                // Losing focus always returns the default color, whatever coloredWhenFocused says.
                SetNumberPickerTextColor(numberPicker, numberPickerImplementation.DefaultFontColor);
            }
        }

        /// <summary>
        /// Parses textColor as an Android color string, then applies it the same way as the Color
        /// overloads.
        /// </summary>
        public void SetNumberPickerTextColor(string textColor)
        {
            try
            {
                // The wheel items are drawn with a private Paint, not with the EditText, so that
                // field is fetched by reflection and made accessible. If the field is missing or
                // cannot be accessed, the matching Java exception is swallowed and the colors stay
                // as they were.
                var selectorWheelPaintField = Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectorWheelPaint");
                selectorWheelPaintField.Accessible = true;

                ((Paint)selectorWheelPaintField.Get(numberPicker)).Color = Color.ParseColor(textColor);
                ((TextView)GetEditText()).SetTextColor(Color.ParseColor(textColor));

                // Redraws the picker so the new paint color shows at once.
                numberPicker.Invalidate();
            }
            catch (Java.Lang.NoSuchFieldException) { }
            catch (Java.Lang.IllegalAccessException) { }
            catch (Java.Lang.IllegalArgumentException) { }
        }

        public void SetNumberPickerTextColor(Color color)
        {
            try
            {
                var selectorWheelPaintField = Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectorWheelPaint");
                selectorWheelPaintField.Accessible = true;

                ((Paint)selectorWheelPaintField.Get(numberPicker)).Color = color;
                ((TextView)GetEditText()).SetTextColor(color);

                numberPicker.Invalidate();
            }
            catch (Java.Lang.NoSuchFieldException) { }
            catch (Java.Lang.IllegalAccessException) { }
            catch (Java.Lang.IllegalArgumentException) { }
        }

        /// <summary>
        /// Static form of the same steps, for pickers this class does not wrap.
        /// </summary>
        public static void SetNumberPickerTextColor(NumberPicker picker, Color color)
        {
            try
            {
                var selectorWheelPaintField = Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectorWheelPaint");
                selectorWheelPaintField.Accessible = true;

                ((Paint)selectorWheelPaintField.Get(picker)).Color = color;
                ((TextView)GetEditText(picker)).SetTextColor(color);

                picker.Invalidate();
            }
            catch (Java.Lang.NoSuchFieldException) { }
            catch (Java.Lang.IllegalAccessException) { }
            catch (Java.Lang.IllegalArgumentException) { }
        }

        /// <summary>
        /// Reads the color the picker's EditText currently uses.
        /// </summary>
        public Color NumberPickerTextColor => new Color(((TextView)GetEditText()).CurrentTextColor);

        /// <summary>
        /// Scans the children in order and returns the first EditText, or null when there is none.
        /// </summary>
        public static EditText GetEditText(NumberPicker picker)
        {
            int index, count;
            for (index = 0, count = picker.ChildCount; index < count; index++)
            {
                View child = picker.GetChildAt(index);

                if (child is EditText)
                {
                    return (EditText)child;
                }
            }

            return null;
        }

        public EditText GetEditText()
        {
            return GetEditText(numberPicker);
        }
    }
}
