/*
 * Switches a label to the current activity's icon typeface when its text starts with a character
 * whose code is 61440 or higher. The check runs once when the element is attached and again on
 * each Text change, through a PropertyChanged handler that is moved from the old element to the
 * new one. Both paths change the typeface only toward that style, and neither sets it back.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.FALabel), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.FALabelCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class FALabelCustomRenderer : global::Xamarin.Forms.Platform.Android.LabelRenderer
    {
        public FALabelCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && Control.Typeface != ((BaseActivity)Forms.Context).TypefaceStyle && !string.IsNullOrEmpty(e.NewElement.Text))
            {
                if (IsFontAwesomeText(e.NewElement.Text))
                {
                    Control.Typeface = ((BaseActivity)Forms.Context).TypefaceStyle;
                }
            }

            if (e.NewElement != null)
            {
                e.NewElement.PropertyChanged += OnPropertyChanged;
            }
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Only the first character is tested. Text whose first char has code 61440 or more passes
        /// whatever follows, while "A" (code 65) and empty or null text return false.
        /// </summary>
        private bool IsFontAwesomeText(string str)
        {
            if (!string.IsNullOrEmpty(str) && str[0] >= 61440)
            {
                return true;
            }
            return false;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == Label.TextProperty.PropertyName && !string.IsNullOrEmpty(Element.Text) && 
                        Control.Typeface != ((BaseActivity)Forms.Context).TypefaceStyle && IsFontAwesomeText(Element.Text))
                {
                        Control.Typeface = ((BaseActivity)Forms.Context).TypefaceStyle;
                }
            }
            catch(Exception)
            {
                // ignored
            }
        }
    }
}
