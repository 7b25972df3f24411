/*
 * Renders a VelroDexLinkLabel as a focusable text view that can be activated with the Enter key.
 * Reconfigure reapplies icon-font support and adds the underline flag on attach, and again
 * whenever the element gains or loses focus or its IsTextUnderlined property changes. A positive
 * MaxLines caps the line count and ellipsizes the text at the end.
 */
using Android.Content;
using Android.Views;
using Brironix.VelroDex.Common.Android;
using Brironix.VelroDex.Common.UI;
using System.ComponentModel;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Xamarin.Forms.Platform.Android;
using Brironix.VelroDex.Common.Interfaces;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexLinkLabel), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexLinkLabelCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class VelroDexLinkLabelCustomRenderer : VelroDexSourceSansProRegularLabelCustomRenderer, IKeyboardableRenderer<Keycode, KeyEvent>
    {
        public VelroDexLinkLabelCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            // Focusable in both modes so the label can receive key events, such as the Enter
            // key-up handled below.
            this.Control.Focusable = true;
            this.Control.FocusableInTouchMode = true;
            var linkLabel = (VelroDexLinkLabel)this.Element;
            if (linkLabel.MaxLines > 0)
            {
                this.Control.SetMaxLines(linkLabel.MaxLines);
                this.Control.Ellipsize = TextUtils.TruncateAt.End;
            }

            this.Reconfigure();

            // The same handler serves Focused and Unfocused, so any focus change reruns
            // Reconfigure.
            if (e.OldElement != null)
            {
                this.Element.Focused -= OnElementFocused;
                this.Element.Unfocused -= OnElementFocused;
            }

            if (e.NewElement != null)
            {
                this.Element.Focused += OnElementFocused;
                this.Element.Unfocused += OnElementFocused;
            }
        }


        private void OnElementFocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            this.Reconfigure();
        }


        private void Reconfigure()
        {
            AndroidExtensions.SupportFontAwesomeDynamically(this.Control);
            // The underline is set by OR-ing in its paint flag, which leaves the other paint flags
            // as they are.
            if (((VelroDexLinkLabel)this.Element).IsTextUnderlined)
            {
                this.Control.PaintFlags |= PaintFlags.UnderlineText;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == VelroDexLinkLabel.IsTextUnderlinedProperty.PropertyName)
            {
                this.Reconfigure();
            }
        }

        /// <summary>
        /// Every key-up is reported as handled, so none reaches the base handling; only Enter
        /// raises a tap on the element.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Enter)
            {
                ((VelroDexLinkLabel)this.Element).SendTapped();
            }
            return true;
        }

    }
}
