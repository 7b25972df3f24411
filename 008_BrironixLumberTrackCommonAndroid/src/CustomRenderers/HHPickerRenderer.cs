/*
 * Connects HHPicker, which is rendered as a Frame, to native behaviour through events the element
 * raises. OnElementChanged subscribes to OnPickerDialog, PropertyChanged and
 * FocusableOnTouchModeChanged on the new element and detaches them from the old one.
 * OnPickerDialog opens the dialog of the picker that raised it by clicking that picker's native
 * text field. FocusableOnTouchModeChanged sets FocusableInTouchMode on the native view of the
 * button that raised it.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlertDialog = Android.App.AlertDialog;
using View = Xamarin.Forms.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHPicker), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHPickerRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
	
	public class HHPickerRenderer : FrameRenderer
	{
		private HHPicker picker;
		private Xamarin.Forms.Color CurrentColor;

		public HHPickerRenderer():base(Forms.Context)
		{
			
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
		{
			base.OnElementChanged(e);
			picker = Element as HHPicker;
			if (e.NewElement != null)
			{
				(e.NewElement as HHPicker).OnPickerDialog += Element_OnPickerDialog;
				(e.NewElement as HHPicker).PropertyChanged += OnElementPropertyChanged;
				(e.NewElement as HHPicker).FocusableOnTouchModeChanged += OnFocusableOnTouchModeChanged;
			}
			if (e.OldElement != null)
			{
				(e.OldElement as HHPicker).OnPickerDialog -= Element_OnPickerDialog;
				(e.OldElement as HHPicker).PropertyChanged -= OnElementPropertyChanged;
				(e.OldElement as HHPicker).FocusableOnTouchModeChanged -= OnFocusableOnTouchModeChanged;
			}
		}

		private void OnFocusableOnTouchModeChanged(object sender, bool e)
		{
			// Ignores senders that are not Buttons and Buttons whose renderer is not a
			// ButtonRenderer.
			if (sender is Xamarin.Forms.Button)
			{
				var button = sender as Xamarin.Forms.Button;
				var renderer = (button.GetRenderer()) as ButtonRenderer;
				if (renderer != null) renderer.Control.FocusableInTouchMode = e;
			}


		}

		private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Xamarin.Forms.Picker.IsEnabledProperty.PropertyName)
			{
				var picker = Element;
				try
				{
					var textColor = Element.IsEnabled
						? Xamarin.Forms.Application.Current.Resources.GetValueFromCustomKey("AndroidPickerTextColor")
						: Xamarin.Forms.Application.Current.Resources["epiColor-disabledText"].ToString();
				}
				catch (Java.Lang.NullPointerException)
				{
				}

			}
		}

		private void Element_OnPickerDialog(object sender, EventArgs e)
		{
			// The sender must be a Picker rendered by NativePickerRenderer. CallOnClick runs
			// whatever click listener is attached to PickerText, as if the user had tapped it.
			var renderer = (sender as Xamarin.Forms.Picker).GetRenderer() as NativePickerRenderer;
			(renderer.PickerText).CallOnClick();
		}
	}
}
