/*
 * Renders HHLabel on Android. Native clicks go to the label's SendClick, and focus is shown by
 * switching the background to a fixed grey. Both Focused and Unfocused go to OnFocused, which
 * saves the background when focus arrives and restores it when focus leaves. Because the saved
 * color is held in a single field, restoring it correctly relies on focus and unfocus events
 * alternating.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FormsLabel = Xamarin.Forms.Label;
using UXFView = Xamarin.Forms.View;
using Xamarin.Forms.Internals;
using Android.Graphics.Drawables;
using Brironix.LumberTrack.Common.UI.Controls;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics;
using Brironix.LumberTrack.Common.UI.Utils;
using AndroidColor = Android.Graphics.Color;
using AView = Android.Views.View;
using Android.Content;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHLabel), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHLabelRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHLabelRenderer : LabelRenderer
    {
        public const double MAX_FONT_SIZE = 50.0;

        /// <summary>
        /// Holds the background captured at the most recent focus gain; it keeps
        /// Xamarin.Forms.Color's default value until the first focus.
        /// </summary>
        private Xamarin.Forms.Color CurrentColorFrame;

        public HHLabelRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FormsLabel> e)
        {
            base.OnElementChanged(e);
            // Unsubscribing from the old element before subscribing to the new one keeps a single
            // renderer from reacting to two labels.
            if (e.OldElement != null)
            {
                e.OldElement.Focused -= OnFocused;
                e.OldElement.Unfocused -= OnFocused;
                Control.Click -= OnClicked;
            }

            if (e.NewElement != null)
            {
                Element.Focused += OnFocused;
                Element.Unfocused += OnFocused;
                Control.Click += OnClicked;
            }
        }


        /// <summary>
        /// Element is cast to HHLabel, the type this renderer is exported for.
        /// </summary>
        private void OnClicked(object sender, EventArgs e)
        {
            (Element as HHLabel).SendClick();
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            if (e.IsFocused)
            {
                
                CurrentColorFrame = Element.BackgroundColor;
                Element.BackgroundColor = Xamarin.Forms.Color.FromHex("#c4c6c7");
            }
            else
            {
                // Restores whatever the last focus gain saved. If focus is gained twice without a
                // loss in between, the grey is saved and restored instead.
                Element.BackgroundColor = CurrentColorFrame;
            } 
        }
    }
}
