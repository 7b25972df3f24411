using Android.Content;
using Android.Graphics;
using Android.Widget;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(SwitchCustom), typeof(SwitchCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	/// <summary>
	/// Custom Renderer class for the <see cref="Brironix.VelroDex.Common.UI.CustomControls.SwitchCustom"/> class 
	/// </summary>
	public class SwitchCustomRenderer : SwitchRenderer
	{
		private readonly AColor brironixDarkGrayColor;
		private readonly AColor brironixDarkBlueColor;

		public SwitchCustomRenderer(Context context) : base(context)
		{
			// Requires an "brironixDarkGray" entry in the application resources, holding a colour
			// string that ParseColor accepts; otherwise construction throws.
			brironixDarkGrayColor = AColor.ParseColor(Application.Current.Resources["brironixDarkGray"].ToString());
			brironixDarkBlueColor = AColor.ParseColor("#008AA9");
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				//Set title ON-OFF to the Switch control
				Control.TextOn = "Yes"; 
				Control.TextOff = "No";

				//Maintain same height for Switch control
				Control.ScaleY = 1.2f;

				//Sets the control to accept focus in touch mode
				Control.Focusable = true;

				// The thumb is coloured here as well as on each toggle, so the starting state
				// matches IsToggled before any user input.
				ChangeSwitchColor();

				if (e.OldElement != null)
                {
					//Detach old element event handler
					Control.CheckedChange -= OnCheckedChange;
                }

                // CheckedChange is bound to the current Control, so the handler is attached once
                // per new element and removed when the element is replaced.
                if (e.NewElement != null)
                {
					//Attach element event handler
					Control.CheckedChange += OnCheckedChange;
                }
			}
		}

		// Method to update custom renderer element's property
		void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			((IElementController)Element).SetValueFromRenderer(Xamarin.Forms.Switch.IsToggledProperty, Control.Checked);
			ChangeSwitchColor();
		}

		/// <summary>
		/// Change the style of the visual element Switch
		/// </summary>
		private void ChangeSwitchColor()
		{
			// SrcAtop tints only the thumb's opaque pixels, so its shape is kept.
			if (Control.Checked)
			{
				Control.ThumbDrawable.SetColorFilter(brironixDarkBlueColor, PorterDuff.Mode.SrcAtop);
			}
			else
			{
				Control.ThumbDrawable.SetColorFilter(brironixDarkGrayColor, PorterDuff.Mode.SrcAtop);
			}
		}
	}
}
