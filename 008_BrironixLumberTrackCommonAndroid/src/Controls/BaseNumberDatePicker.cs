/*
 * A DatePicker subclass that restyles its child views as they are attached. Each AddView overload
 * first lets the base class attach the child, then passes it to UpdateView. On screens reported as
 * magnitude S4, UpdateView forces TextView children onto a single line and rescales their text
 * size through TextFontSizeScreenConverter. All other children, and all other screen magnitudes,
 * pass through unchanged.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Common.Android.Controls
{
    public class BaseNumberDatePicker : DatePicker
    {
        public BaseNumberDatePicker(Context context) : base(context)
        {
        }

        /// <summary>
        /// Every overload follows the same order, base attach first and then UpdateView, so the
        /// child is already in the hierarchy when its text is adjusted.
        /// </summary>
        public override void AddView(View child)
        {
            base.AddView(child);
            UpdateView(child);
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            UpdateView(child);
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            UpdateView(child);
        }

        public override void AddView(View child, int width, int height)
        {
            base.AddView(child, width, height);
            UpdateView(child);
        }

        public override void AddView(View child, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, @params);
            UpdateView(child);
        }

        private void UpdateView(View view)
        {
            var textView = view as TextView;
            if (textView != null && UI.Utils.Util.GetScreenMagnitude() == UI.Utils.Util.ScreenMagnitude.S4)
            {
                textView.SetSingleLine();
                var converter = new TextFontSizeScreenConverter();
                // TextSize is in pixels, so the converted size is applied with ComplexUnitType.Px.
                // The converter's result goes through ToString and float.Parse, so it must format
                // as a number under the current culture.
                textView.SetTextSize(ComplexUnitType.Px, float.Parse(converter.Convert(double.Parse(textView.TextSize.ToString()), 
                                                typeof(double), 
                                                true, 
                                                null).ToString()));
            }
        }
    }
}
