/*
 * Switches the app's Android window soft-input adjust mode between Resize and Pan for elements
 * that raise dialog and orientation events. OnElementChanged moves both subscriptions from the old
 * element to the new one and copies its InvalidateAdjustOnLittleSpace flag. Both events end in
 * OnContentPageDialogChanged, which writes the mode on the shared Application instance.
 */
using System;
using Android.Content;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using ApplicationAndroid = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;
using AndroidConfiguration = Xamarin.Forms.PlatformConfiguration.Android;

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	/// <summary>
	/// Controls the window soft input rules for <see cref="Brironix.VelroDex.Common.Interfaces.ISoftInputModeAdjuster"/> controls
	/// </summary>
	public abstract class SoftInputModeAdjustBaseRenderer<TElement> : Xamarin.Forms.Platform.Android.VisualElementRenderer<TElement>
        where TElement : Xamarin.Forms.VisualElement, ISoftInputModeAdjuster
	{
		bool invalidateAdjustOnLittleSpace;
		Context localContext;
        VelroDexApplication app;
        int windowSoftInputAdjust;

		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<TElement> e)
		{
			base.OnElementChanged(e);

			//Get reference to the Native VelroDex application instance 
			app = (VelroDexApplication)Xamarin.Forms.Application.Current;

			if (e.OldElement != null)
			{ 
				e.OldElement.ContentPageDialogChanged -= OnContentPageDialogChanged;
				e.OldElement.OrientationChanged -= OnOrientationChanged;
			}

			if (e.NewElement != null)
			{
                //Get the initial SoftInputModeAdjust state
                windowSoftInputAdjust = (int) ApplicationAndroid.GetWindowSoftInputModeAdjust(app.On<AndroidConfiguration>());

                //Subscribe to event to adjust SoftInputMode on dialog status changed
                e.NewElement.ContentPageDialogChanged += OnContentPageDialogChanged;

				// Copied once per element change, so later changes to the element's property are
				// not picked up here.
				invalidateAdjustOnLittleSpace = e.NewElement.InvalidateAdjustOnLittleSpace;

				//Subscribe to event to invalidate SoftInputModeAdjust when the orientation is changed
				e.NewElement.OrientationChanged += OnOrientationChanged;
			}
		}

		void OnOrientationChanged(object sender, EventArgs e)
		{
			// Passing true recomputes the mode as if a dialog had opened, so after a rotation it
			// becomes Resize unless the landscape-phone rule applies.
			OnContentPageDialogChanged(this, true);
		}

		public SoftInputModeAdjustBaseRenderer(Context context) : base(context)
        {
            this.localContext = context;
		}

        void OnContentPageDialogChanged(object sender, bool dialogOpened)
		{
			// Forms.Context must be a BaseActivity or the cast throws. For example, a phone in
			// landscape with the flag set gets Pan even when a dialog opens; in any other case
			// opening gives Resize, and closing always gives Pan.
			var isInLandscapeWithLittleSpace = ((BaseActivity) Forms.Context).Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape
												&& invalidateAdjustOnLittleSpace
												&& Device.Idiom == TargetIdiom.Phone;
			
			ApplicationAndroid.UseWindowSoftInputModeAdjust(app.On<AndroidConfiguration>(),
				dialogOpened && !isInLandscapeWithLittleSpace ? WindowSoftInputModeAdjust.Resize : WindowSoftInputModeAdjust.Pan);
		}
	}
}
