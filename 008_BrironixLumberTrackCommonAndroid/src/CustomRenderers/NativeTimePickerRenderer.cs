/*
 * Replaces the Android renderer for every Xamarin.Forms TimePicker. The native EditText is
 * restyled from application resources, made single-line and non-focusable, and given an
 * EditOnClickTimePickerListener as its click handler. Times chosen through that listener are
 * raised again as TimePickedNative. ShowDialogPicker opens the same picker from code, so
 * OnElementChanged must already have run and set PickerText.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Listeners;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlertDialog = Android.App.AlertDialog;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.NativeTimePickerRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class NativeTimePickerRenderer : TimePickerRenderer
    {
        private global::Xamarin.Forms.TimePicker picker;
        private HHTimePicker newTextField;
        private EditOnClickTimePickerListener editListener;
        public event EventHandler<string> TimePickedNative;
        public NativeTimePickerRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        /// <summary>
        /// Shadows the inherited PickerText. It is set to Control in OnElementChanged.
        /// </summary>
        public new EditText PickerText { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            
            PickerText = Control;
            this.picker = Element;
            // Both colour keys, CPagesBackground and cPrimaryText, must exist in the application
            // resources as Xamarin.Forms Colors, or the lookup or the cast throws.
            var pickerBackgroundColor = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["CPagesBackground"]).ToAndroid();
            this.PickerText.SetBackgroundColor(pickerBackgroundColor);
         
            var pickerTextColor = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["cPrimaryText"])
                .ToAndroid();
            this.PickerText.SetTextColor(pickerTextColor);
            this.Control?.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            
            // With both flags off, a tap neither focuses the field nor raises the keyboard. It
            // goes to the click listener set below.
            this.PickerText.Focusable = false;
            this.PickerText.FocusableInTouchMode = false;

            this.PickerText.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
            this.PickerText.SetSingleLine(true);
            // OR keeps the existing input type and only adds the no-suggestions flag.
            this.PickerText.InputType |= global::Android.Text.InputTypes.TextFlagNoSuggestions;

            if (Control != null)
            {
                newTextField = new HHTimePicker();
            }
            editListener = new EditOnClickTimePickerListener(PickerText);
            // Picks from this listener reach TimePickedNative; it is the listener installed on the
            // next line.
            editListener.TimePickedListener += EditListener_TimePickedListener;
            this.PickerText.SetOnClickListener(editListener);
        }
        
        private void EditListener_TimePickedListener(object sender, string e)
        {
            TimePickedNative?.Invoke(sender, e);
        }

        internal void ShowDialogPicker()
        {
            // A fresh listener replaces the one set in OnElementChanged. It feeds the same
            // handler, so picks still raise TimePickedNative.
            var listener = new EditOnClickTimePickerListener(PickerText);
            listener.TimePickedListener += EditListener_TimePickedListener;
            PickerText.SetOnClickListener(listener);
            listener.ShowPicker();
        }
    }
}
