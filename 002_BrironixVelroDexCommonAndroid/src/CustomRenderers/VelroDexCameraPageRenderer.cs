/*
 * Registers a page renderer for VelroDexCameraPage that fades the page over 200 ms with linear
 * easing. On Disappearing the opacity drops to 0.5, and on Appearing it returns to 1. The handlers
 * move from the old element to the new one whenever the element changes.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexCameraPage), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexCameraPageRenderer))]
namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	using System;

	using global::Android.App;
	using global::Android.Content;

	using Brironix.VelroDex.Common.UI;

	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	using Page = Xamarin.Forms.Page;

	internal class VelroDexCameraPageRenderer : PageRenderer
	{
		const int ANDROID_ANIMATION_PAGE_APPEARING_TIME = 200;

		VelroDexCameraPage page;
		readonly Activity localContext;

		public VelroDexCameraPageRenderer(Context context) : base(context)
		{
			// The cast throws if the renderer is created with a context that is not an Activity.
			localContext = (Activity)context;
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
		{
			base.OnElementChanged(e);
			page = (VelroDexCameraPage)this.Element;

			if (e.OldElement != null)
			{
				e.OldElement.Appearing -= this.PageAppearing;
				e.OldElement.Disappearing -= this.PageDisappearing;
			}

			if (e.NewElement != null)
			{
				page.Appearing += this.PageAppearing;
				page.Disappearing += this.PageDisappearing;
			}
		}

		/// <summary>
		/// The sender is cast to ContentPage, so the page must derive from it.
		/// </summary>
		private async void PageDisappearing(object sender, EventArgs e)
		{
			await ((ContentPage) sender).FadeTo(0.5, ANDROID_ANIMATION_PAGE_APPEARING_TIME, Easing.Linear);
		}

		private async void PageAppearing(object sender, EventArgs e)
		{
			await ((ContentPage) sender).FadeTo(1, ANDROID_ANIMATION_PAGE_APPEARING_TIME, Easing.Linear);
		}
	}
}
