/*
 * Renders HHDatePicker, which is a Frame-based control, and connects it to the native date dialog.
 * When the control raises OnPickerDialog with an inner DatePicker as sender, the handler finds
 * that DatePicker's NativeDatePickerRenderer, subscribes to its DatePickedNative event and opens
 * the dialog. A picked date is then copied back into the HHDatePicker. Changes to IsEnabled
 * recolor the frame outline from application resources.
 */
using System;
using Brironix.LumberTrack.Common.UI.Controls;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using System.ComponentModel;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHDatePicker), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHDatePickerRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHDatePickerRenderer : FrameRenderer
    {
        /// <summary>
        /// The current element cast to HHDatePicker. Renderer_DatePicked writes picked dates into
        /// it, so it always follows the most recently attached element.
        /// </summary>
        private HHDatePicker hhDatePicker;

        public HHDatePickerRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            hhDatePicker = Element as HHDatePicker;

            // Handlers leave the old element before they are attached to the new one, so a reused
            // renderer stops reacting to a control it no longer renders.
            if (e.OldElement != null)
            {
                var oldPicker = e.OldElement as HHDatePicker;
                oldPicker.OnPickerDialog -= DatePicker_OnPickerDialog;
                oldPicker.PropertyChanged -= OnHHDatePickerPropertyChanged;
            }

            if (e.NewElement != null)
            {
                hhDatePicker.OnPickerDialog += DatePicker_OnPickerDialog;
                hhDatePicker.PropertyChanged += OnHHDatePickerPropertyChanged;
            }
        }

        private void OnHHDatePickerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Element.IsEnabled))
            {
                var _frame = this.Element;
                try
                {
                    // When enabled, the color comes from the resource found by the custom key
                    // AndroidPickerTextColor; when disabled, it comes from the
                    // epiColor-disabledText resource. Either value must be a string that
                    // Color.FromHex accepts.
                    var colorPicker = ((bool)this.Element.IsEnabled == true ?
                     Util.Extensions.GetValueFromCustomKey(Xamarin.Forms.Application.Current.Resources, "AndroidPickerTextColor") :
                     Xamarin.Forms.Application.Current.Resources["epiColor-disabledText"].ToString());
                    _frame.OutlineColor = Xamarin.Forms.Color.FromHex(colorPicker);
                }
                catch (Java.Lang.NullPointerException)
                {

                }
            }
        }

        /// <summary>
        /// The sender must be a DatePicker rendered by NativeDatePickerRenderer. That renderer's
        /// DatePickedNative event feeds Renderer_DatePicked, and ShowDialogPicker opens the dialog.
        /// </summary>
        private void DatePicker_OnPickerDialog(object sender, EventArgs e)
        {
            (Platform.GetRenderer((sender as DatePicker)) as NativeDatePickerRenderer).DatePickedNative += Renderer_DatePicked;
            (Platform.GetRenderer((sender as DatePicker)) as NativeDatePickerRenderer).ShowDialogPicker();
        }


        private void Renderer_DatePicked(object sender, DateTime e)
        {
            // Only the date part is stored, so any time of day in the picked value is dropped.
            hhDatePicker.Date = e.Date;
        }
    }
}
