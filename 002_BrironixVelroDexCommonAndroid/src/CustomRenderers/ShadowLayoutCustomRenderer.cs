/*
 * Renders ShadowLayout, a StackLayout, as an Android RelativeLayout with a solid background color
 * from the app resources. It sets a drawable resource as the renderer's own background and adjusts
 * the renderer's padding according to EnableShadow. It subscribes to EnableShadowChanged so the
 * padding is reapplied when the flag flips.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.UI.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;
using Button = Xamarin.Forms.Button;
using Orientation = Android.Content.Res.Orientation;
using Path = System.IO.Path;
using RelativeLayout = Android.Widget.RelativeLayout;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.ShadowLayout), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.ShadowLayoutCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	public class ShadowLayoutCustomRenderer : ViewRenderer<StackLayout, RelativeLayout>
	{
		private RelativeLayout relativeLayout;
		private Context localContext;

		public ShadowLayoutCustomRenderer(Context context) : base(context) => localContext = context;

		protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
		{
			if (e.NewElement != null)
			{
				((ShadowLayout)e.NewElement).EnableShadowChanged += OnEnableShadowChanged;

				// A new RelativeLayout is created for each new element and stored for the change
				// handler.
				relativeLayout = new RelativeLayout(localContext);

				relativeLayout.SetBackgroundColor(((Color)Application.Current.Resources["CepicorAqua"]).ToAndroid());//To make the borders look nice and solid regardless of the angle.

				ShadowLayout shadowLayout = (ShadowLayout)e.NewElement;

				//Drawables for naturally generated shadow.
				SetBackgroundResource(17301682);
				// Padding is applied before SetNativeControl and before base.OnElementChanged.
				AddShadow(relativeLayout, shadowLayout, ((ShadowLayout)e.NewElement).EnableShadow); 

				SetNativeControl(relativeLayout);
			}
			if (e.OldElement != null)
			{
				((ShadowLayout)e.OldElement).EnableShadowChanged -= OnEnableShadowChanged;
			}

			base.OnElementChanged(e);
		}

		private void AddShadow(RelativeLayout relativeLayout, ShadowLayout shadowLayout, bool value)
		{
			if (value)
			{
				// Horizontal padding becomes negative and top and bottom both become the absolute
				// top value: (4,6,4,8) becomes (-4,6,-4,6).
				if (shadowLayout.HideHorizontalLimits) { this.SetPadding(-System.Math.Abs(PaddingLeft), System.Math.Abs(PaddingTop), -System.Math.Abs(PaddingRight), System.Math.Abs(PaddingTop)); }
				// Runs after the horizontal step and negates top and bottom (x - 2x = -x). With
				// both flags, (4,6,4,8) becomes (-4,6,-4,6) and then (-4,-6,-4,-6).
				if (shadowLayout.HideVerticalLimits) { this.SetPadding(PaddingLeft, PaddingTop - PaddingTop * 2, PaddingRight, PaddingBottom - PaddingBottom * 2); }
			}
			else
			{
				// Without a shadow, all four sides become negative absolute values, so repeated
				// calls leave them negative. A later call with true starts from these values:
				// (-4,-6,-4,-8) with only the horizontal flag gives (-4,6,-4,6).
				this.SetPadding(-System.Math.Abs(PaddingLeft), -System.Math.Abs(PaddingTop), -System.Math.Abs(PaddingRight), -System.Math.Abs(PaddingBottom));
			}
		}

		private void OnEnableShadowChanged(object sender, DataChangeEventArgs<bool> e)
		{
			// Reapplies padding with the new value to the element currently bound.
			AddShadow(relativeLayout, (ShadowLayout)base.Element, e.NewValue);
		}
	}
}
