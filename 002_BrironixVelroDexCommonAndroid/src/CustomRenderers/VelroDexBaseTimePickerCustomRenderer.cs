/*
 * Renders the shared time-picker element as a text field that does not open the keyboard, and
 * replaces the platform's time dialog with a VelroDexTimePickerDialog. OpenPickerDialog lets
 * callers open the dialog through the IPickerRenderer click path. CreateTimePickerDialog builds
 * the base dialog first and hands it to the custom dialog, together with the renderer and the
 * element.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(VelroDexBaseTimePicker), typeof(VelroDexBaseTimePickerCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	public class VelroDexBaseTimePickerCustomRenderer : TimePickerRenderer, IVelroDexPickerRenderer
	{
		public VelroDexBaseTimePickerCustomRenderer(Context context)
			: base(context)
		{

		}

        void OnControlClicked(object sender, EventArgs e)
        {
            OpenPickerDialog();
        }

        /// <summary>
        /// Opens the time picker dialog
        /// </summary>
        public void OpenPickerDialog()
        {
            VelroDexBaseTimePickerCustomRenderer renderer = this;

            if (this == null)
                return;

            ((IPickerRenderer)renderer).OnClick();
        }

		protected override EditText CreateNativeControl()
		{
			var control = base.CreateNativeControl();
			control.SetTextColor(global::Android.Graphics.Color.Black);
			control?.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
			//Prevents the opening of the keyboard (on tablets)
			control.FocusableInTouchMode = false;
			// On small screens the text size comes from Xamarin.Forms' NamedSize.Small for this
			// element instead of the default size.
			if (ApplicationExtensions.ToVelroDexApplication<VelroDexApplication>(Xamarin.Forms.Application.Current).HasSmallScreen)
			{
                var deviceInches = Device.GetNamedSize(NamedSize.Small, Element);
				control.TextSize = (float)deviceInches;
			}

			return control;
		}

		protected override TimePickerDialog CreateTimePickerDialog(int hours, int minutes)
		{
			var picker = base.CreateTimePickerDialog(hours, minutes);
			// The flag passed to the dialog is true only when the element's Format is exactly
			// "HH:mm"; any other format string, such as "H:mm", gives false.
			return new VelroDexTimePickerDialog(picker, this, hours, minutes, Element.Format == "HH:mm", (VelroDexBaseTimePicker)Element);
		}
	}
}
