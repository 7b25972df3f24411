/*
 * Renders HHTimePicker, which is a Frame-based control, and routes its OnPickerDialog request to
 * the native time dialog. The handler finds the sender TimePicker's NativeTimePickerRenderer,
 * subscribes to TimePickedNative and shows the dialog. The picked value arrives as a string and is
 * stored in TimeValue.
 */
using System;
using Android.Content;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHTimePicker), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHTimePickerRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHTimePickerRenderer : FrameRenderer
    {
        private HHTimePicker HHTimePicker;

        public HHTimePickerRenderer() : base(Xamarin.Forms.Forms.Context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            HHTimePicker = Element as HHTimePicker;
            HHTimePicker.OnPickerDialog += TimePicker_OnPickerDialog;
        }

        private void TimePicker_OnPickerDialog(object sender, EventArgs e)
        {
            (Platform.GetRenderer((sender as TimePicker)) as NativeTimePickerRenderer).TimePickedNative += Renderer_TimePickedNative;
            (Platform.GetRenderer((sender as TimePicker)) as NativeTimePickerRenderer).ShowDialogPicker();
        }
        /// <summary>
        /// The string from the native renderer is stored in TimeValue exactly as it arrives.
        /// </summary>
        private void Renderer_TimePickedNative(object sender, string e)
        {
            HHTimePicker.TimeValue = e;
        }
    }
}
