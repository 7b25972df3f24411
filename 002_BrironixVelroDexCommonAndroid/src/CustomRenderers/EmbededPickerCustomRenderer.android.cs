/*
 * Renders an EmbeddedPicker as a native number picker inside a custom layout and keeps the two in
 * step in both directions. When the first element arrives, the dictionary's values become the
 * display options, the layout is built and installed, and the element's current selection is
 * pushed into the picker. A change on the element's side sets the picker's Value, and a change in
 * the picker writes its new value back to the element's SelectedItem. Both fields are assigned
 * only during that first setup, and every handler afterwards relies on them.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Android.Listeners;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.EmbeddedPicker), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.EmbeddedPickerCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class EmbeddedPickerCustomRenderer : ViewRenderer<StackLayout, LinearLayout>
    {
        private EmbeddedPicker embeddedPicker;
        private NumberPicker picker;

        public EmbeddedPickerCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);
            // Detaches both handlers from the element being replaced; the fields still point at
            // the objects created during first setup.
            if (e.OldElement != null)
            {
                embeddedPicker.SelectedIndexChanged -= OnSelectedIndexChanged;
                picker.ValueChanged -= OnPickerValueChanged;
            }

            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    embeddedPicker = (EmbeddedPicker)Element;

                    Dictionary<int, string> optionsWithCode = embeddedPicker.ItemsSource;

                    embeddedPicker.SelectedIndexChanged += OnSelectedIndexChanged;
                    // Only the dictionary's values are kept, in its enumeration order; the integer
                    // keys are not passed to the picker.
                    var options = optionsWithCode.Select(option => option.Value).ToArray();

                    var layout = new Controls.VelroDexNumberPicker(Xamarin.Forms.Forms.Context, options, 0, Application.Current.Resources["PickerTextColor"].ToString());

                    layout.NativeControl.ValueChanged += OnPickerValueChanged;
                    layout.SetNumberPickerTextColor(Application.Current.Resources["PickerTextColor"].ToString());

                    picker = layout.NativeControl;
                    picker.FocusableInTouchMode = true; 
                    // The default focus highlight is turned off only on Android 11 (API level R)
                    // and later.
                    if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.R)
                    {
                        picker.DefaultFocusHighlightEnabled = false;
                    }
                    layout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    picker.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    picker.SetOnKeyListener(new NumberPickerKeyListener(() =>
                    {
                        // Key navigation moves focus to the next view below; if the search finds
                        // none, focus stays on the picker.
                        picker.FocusSearch(global::Android.Views.FocusSearchDirection.Down)?.RequestFocus();
                    }, false, null));
                    SetNativeControl(layout);
                    // Called by hand after picker is assigned, so the picker starts at the
                    // element's current SelectedItem rather than the 0 passed to the constructor.
                    OnSelectedIndexChanged(this, null);
                    UpdateLayout();
                }
            }
        }

        private void OnSelectedIndexChanged(object sender, object e)
        {
            picker.Value = embeddedPicker.SelectedItem;
        }

        public void OnPickerValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            embeddedPicker.SelectedItem = e.NewVal;
        }
    }
}
