/*
 * Extends Android's NumberPicker so that long display strings can be shortened on small screens
 * and shown in full when needed. BaseNumberPicker keeps the full strings in DisplayValues. A
 * TextWatcher on the picker's internal input field calls TruncateDisplayedValues after each text
 * change, and that method gives the base picker either truncated or full strings depending on
 * screen size. On a value change, the full string is shown in a message box when the current one
 * is longer than the limit. The class also fixes the measured width, raises two dialog events on
 * request and can recolor the wheel text through reflection.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public static class LocalExtensions
    {
        /// <summary>
        /// Returns true only when the string is longer than maxLength, and false for null or empty
        /// strings. With a maxLength of 10, a 12-character string gives true and a 10-character
        /// string gives false.
        /// </summary>
        public static bool NeedTruncation(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (value.Length > maxLength)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the first maxLength characters and appends "...", so the result is maxLength + 3
        /// characters long; for example, "Hemlock Board" with 7 gives "Hemlock...". Null or empty
        /// input is returned unchanged.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (value.Length > maxLength)
            {
                return value.Substring(0, maxLength) + "...";
            }

            return value;
        }

        /// <summary>
        /// Appends the platform line separator after each character whose index is a positive
        /// multiple of breakLineAtChar. For example, "ABCDEFG" with 3 becomes "ABCD", separator,
        /// "EFG", separator. A breakLineAtChar of 0 throws DivideByZeroException once the string
        /// has two characters.
        /// </summary>
        public static string FormatString(this string mainString, int breakLineAtChar)
        {
            return string.Concat(mainString.Select((c, i) => i > 0 && i % breakLineAtChar == 0 ? c.ToString() + Java.Lang.JavaSystem.GetProperty("line.separator") : c.ToString()));
        }
    }

    /// <summary>
    /// Re-applies truncation after every edit of the picker's input field, so the base picker's
    /// strings are set again from the full DisplayValues each time.
    /// </summary>
    public class TextWatcher : Java.Lang.Object, global::Android.Text.ITextWatcher
    {
        private BaseNumberPicker basePicker;
        private TextView textView;

        public TextWatcher(TextView textView, BaseNumberPicker basePicker)
        {
            this.basePicker = basePicker;
            this.textView = textView;
        }

        public void AfterTextChanged(IEditable s)
        {
            basePicker.TruncateDisplayedValues();
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
        }
    }

    public class BaseNumberPicker : NumberPicker
    {
        /// <summary>
        /// A TruncateAt of zero or less leaves truncation turned off.
        /// </summary>
        public BaseNumberPicker(Context context, int TruncateAt) : this(context)
        {
            this.TruncatePosition = TruncateAt;
        }

        public BaseNumberPicker(Context context) : base(context)
        {
            // Finds NumberPicker's internal input EditText by its framework resource name,
            // numberpicker_input, because the platform offers no public accessor for it.
            int textViewId = Resources.GetIdentifier("numberpicker_input", "id", "android");
            EditText textView = FindViewById(textViewId) as EditText;
            textView.AddTextChangedListener(new TextWatcher(textView, this));
            ValueChanged += OnValueChanted;
        }

        /// <summary>
        /// The maximum number of characters kept. The default of 0 turns truncation off, because
        /// TruncationEnabled needs a positive value.
        /// </summary>
        public int TruncatePosition { get; set; }
        public bool TruncationEnabled => TruncatePosition > 0;
        public event EventHandler<DialogClickEventArgs> RapidWidth;
        public event EventHandler<DialogClickEventArgs> RapidLength;

        public class BaseNumberPickerFormatter : Java.Lang.Object, IFormatter
        {
            BaseNumberPicker numberPicker;

            public BaseNumberPickerFormatter(BaseNumberPicker numberPicker)
            {
                this.numberPicker = numberPicker;
            }

            /// <summary>
            /// Produces the plain decimal form of the value, for example 42 becomes "42".
            /// </summary>
            public string Format(int value)
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// The RapidWidth and RapidLength events are raised only through these two methods, with
        /// the dialog as sender and null event arguments.
        /// </summary>
        public void CallRapidWidth(AlertDialog dialog)
        {
            RapidWidth?.Invoke(dialog, null);
        }

        public void CallRapidLength(AlertDialog dialog)
        {
            RapidLength?.Invoke(dialog, null);
        }

        private void OnValueChanted(object sender, ValueChangeEventArgs e)
        {
            // Both checks must pass before IsTruncatedValue runs, because it indexes
            // DisplayValues. The array index is the value minus MinValue: with MinValue 1 and
            // NewVal 3, entry 2 is shown. The check depends only on string length, not on screen
            // size.
            if (this.DisplayValues != null && this.TruncationEnabled && this.IsTruncatedValue())
            {
                MessageBox.Show(DisplayValues.ElementAt(e.NewVal - this.MinValue), true, true);
            }
        }

        /// <summary>
        /// Returns the stored full strings, not the possibly truncated ones the base picker is
        /// showing.
        /// </summary>
        public override string[] GetDisplayedValues()
        {
            return DisplayValues;
        }

        /// <summary>
        /// Copies the array into DisplayValues before handing the original to the base, so later
        /// truncation always starts from the full strings. A null array throws
        /// ArgumentNullException from the List constructor.
        /// </summary>
        public override void SetDisplayedValues(string[] displayedValues)
        {
            this.DisplayValues = new List<string>(displayedValues).ToArray();
            base.SetDisplayedValues(displayedValues);
        }

        /// <summary>
        /// Value minus MinValue is used as an index into DisplayValues, so the display values must
        /// already be set.
        /// </summary>
        public bool IsTruncatedValue()
        {
            return DisplayValues.ElementAt(this.Value - this.MinValue).NeedTruncation(this.TruncatePosition);
        }

        /// <summary>
        /// Calls base.SetDisplayedValues directly so that DisplayValues keeps the full strings. On
        /// a small screen, each string is cut to TruncatePosition characters plus "...", and null
        /// entries become empty strings. On other screens, the full strings are set again.
        /// </summary>
        public void TruncateDisplayedValues()
        {
            var oldValues = this.DisplayValues;
            if (oldValues != null && TruncationEnabled)
            {
                if (UI.Utils.Util.GetScreenMagnitude() == UI.Utils.Util.ScreenMagnitude.SMALL)
                {
                    var newValues = oldValues.Select(s => s?.Truncate(TruncatePosition) ?? "");
                    base.SetDisplayedValues(newValues.ToArray());
                }
                else
                {
                    base.SetDisplayedValues(oldValues);
                }
            }
        }

        /// <summary>
        /// The full, untruncated strings. This stays null until SetDisplayedValues is called, and
        /// while it is null both truncation and the value-change message are skipped.
        /// </summary>
        public string[] DisplayValues { get; private set; }
        public static string FormatString(string mainString, int breakLineAtChar)
        {
            return mainString.FormatString(breakLineAtChar);
        }

        public override void SetFormatter(IFormatter formatter)
        {
            base.SetFormatter(formatter);
        }

        /// <summary>
        /// Forces the width size to 380 pixels but keeps the mode the parent gave, so an EXACTLY or
        /// AT_MOST spec becomes 380 with that same mode. Height is measured normally.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var mode = global::Android.Views.View.MeasureSpec.GetMode(widthMeasureSpec);
            var newSize = global::Android.Views.View.MeasureSpec.MakeMeasureSpec(380, mode);
            base.OnMeasure(newSize, heightMeasureSpec);
        }

        /// <summary>
        /// Write-only property. For each EditText child, it sets the color of the wheel's paint
        /// through reflection on NumberPicker's private mSelectorWheelPaint field, sets the
        /// EditText's text color, and then redraws. If the field is missing or cannot be accessed,
        /// the exception is swallowed and neither color changes for that child.
        /// </summary>
        public global::Android.Graphics.Color NumberPickerTextColor
        {
            set
            {
                var childCount = this.ChildCount;
                for (var i = 0; i < childCount; i++)
                {
                    var child = GetChildAt(i);
                    if (child is EditText)
                    {
                        try
                        {
                            var selectorWheelPaintField = Java.Lang.Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectorWheelPaint");
                            selectorWheelPaintField.Accessible = true;
                            ((global::Android.Graphics.Paint)selectorWheelPaintField.Get(this)).Color = value;
                            ((EditText)child).SetTextColor(value);
                            this.Invalidate();
                        }
                        catch (Java.Lang.NoSuchFieldException)
                        {
                        }
                        catch (Java.Lang.IllegalAccessException)
                        {
                        }
                        catch (Java.Lang.IllegalArgumentException)
                        {
                        }
                    }
                }
            }
        }
    }
}
