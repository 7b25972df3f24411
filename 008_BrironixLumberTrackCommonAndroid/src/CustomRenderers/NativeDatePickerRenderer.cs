/*
 * Renders every Forms DatePicker as a themed, non-focusable, single-line EditText; tapping it
 * opens a date dialog through an EditOnClickListener. A pick goes from the listener's
 * DatePickedListener to EditListener_DatePicked, which raises the public DatePickedNative event.
 * The renderer itself subscribes to that event to write the date into the Forms DatePicker, and
 * HHDatePickerRenderer subscribes as well. ShowDialogPicker lets other code open the dialog
 * without a tap.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Android.Listeners;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Util;
using Brironix.LumberTrack.Common.UI.Utils;
using Android.Views.Animations;
using Brironix.LumberTrack.Common.Android.Util;
using System.Drawing;
using Android.Widget;
using Android.Text;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.NativeDatePickerRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class NativeDatePickerRenderer : DatePickerRenderer
    {
        private const int GRADE_PICKER = 3002;
        Xamarin.Forms.DatePicker picker;
        private HHDatePicker newTextField;
        public event EventHandler<System.DateTime> DatePickedNative;
        private EditOnClickListener editListener;

        public NativeDatePickerRenderer() : base(Xamarin.Forms.Forms.Context)
        {
            // This subscription is made before any element exists. Its handler writes to picker,
            // which OnElementChanged sets, so a pick can only be handled after an element is
            // attached.
            DatePickedNative += NativeDatePickerRenderer_DatePickedNative;
        }

        private void NativeDatePickerRenderer_DatePickedNative(object sender, DateTime e)
        {
            // Only the date part is copied into the Forms DatePicker.
            this.picker.Date = e.Date;
        }
        public EditText PickerEditText { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);
            PickerEditText = Control;
            picker = this.Element;
            // Colors come from app resources through a custom-key lookup and are parsed by
            // Android's Color.ParseColor, so they must be strings such as "#RRGGBB". The
            // background set here is then replaced by the transparent one a few steps below.
            var color = Extensions.GetValueFromCustomKey(Xamarin.Forms.Application.Current.Resources, "AndroidPickerBackgroundColor");
            PickerEditText.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(color));
            color = Extensions.GetValueFromCustomKey(Xamarin.Forms.Application.Current.Resources, "AndroidPickerTextColor");
            PickerEditText.SetTextColor(global::Android.Graphics.Color.ParseColor(color));
            Control?.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            // Turning off focus means a tap goes to the click listener and never brings up a
            // keyboard for the field.
            PickerEditText.FocusableInTouchMode = false;
            PickerEditText.Focusable = false;
            PickerEditText.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
            PickerEditText.SetSingleLine(true);
            PickerEditText.InputType |= InputTypes.TextFlagNoSuggestions;


            if (this.Control != null)
            {
                newTextField = new HHDatePicker();
            }

            // editListener is still the old element's listener, before a new one replaces it.
            if (e.OldElement != null)
            {
                editListener.DatePickedListener -= EditListener_DatePicked;
            }

            // The listener is kept in a field so that its DatePickedListener subscription can be
            // removed when the element changes.
            if (e.NewElement != null)
            {
                editListener = new EditOnClickListener(PickerEditText);
                editListener.DatePickedListener += EditListener_DatePicked;
                PickerEditText.SetOnClickListener(editListener);
            }
        }

        private void EditListener_DatePicked(object sender, DateTime e)
        {
            this.DatePickedNative?.Invoke(sender, e);
        }

        /// <summary>
        /// Builds a new local listener instead of reusing the field, installs it as the EditText's
        /// click listener, and opens the dialog at once. Because SetOnClickListener replaces the
        /// previous listener, later taps also go through this new one.
        /// </summary>
        internal void ShowDialogPicker()
        {
            EditOnClickListener editListener = new EditOnClickListener(PickerEditText);
            editListener.DatePickedListener += EditListener_DatePicked;
            PickerEditText.SetOnClickListener(editListener);
            editListener.ShowPicker();
        }
    }
}
