/*
 * Replaces the tap behaviour of every Material-visual Xamarin.Forms Picker on Android with an
 * AlertDialog that holds a NumberPicker wheel. OnElementChanged styles the native EditText from
 * application resources, makes it non-focusable and wires its Click to OpenDialogPicker. The
 * dialog lists the picker's items, starts at the current SelectedIndex, and its OK button writes
 * the chosen wheel position back to the Forms element. Changes to IsEnabled swap the text colour
 * between the normal and disabled resource colours.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.CustomRenderers;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.Enums;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;
using Color = Android.Graphics.Color;
using NumberPicker = Android.Widget.NumberPicker;

[assembly: ExportRenderer(typeof(Picker), typeof(NativePickerRenderer), new[] {typeof(VisualMarker.MaterialVisual)})]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class NativePickerRenderer : PickerRenderer
    {
        public new Picker Picker => Element;
        /// <summary>
        /// Assigned in OnElementChanged; the click and property-change handlers read it, so it must
        /// be set before either can fire.
        /// </summary>
        public EditText PickerText { get; private set; }

        public NativePickerRenderer()
            : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            PickerText = Control;
            // The resource value goes to Color.ParseColor, so it must be a colour string Android
            // can parse, such as "#RRGGBB"; anything else makes the parse throw.
            var backGroundColor = Extensions.GetValueFromCustomKey(Application.Current.Resources, "AndroidPickerBackgroundColor");
            PickerText.SetBackgroundColor(Color.ParseColor(backGroundColor));
            var textColor = Extensions.GetValueFromCustomKey(Application.Current.Resources, "AndroidPickerTextColor");
            PickerText.SetTextColor(Color.ParseColor(textColor));
            // Control is the same EditText as PickerText, so this call replaces the resource
            // background set just above and the field ends up transparent.
            Control?.SetBackgroundColor(Color.Transparent);
            PickerText.Ellipsize = TextUtils.TruncateAt.End;
            PickerText.SetSingleLine();
            // With both focus flags off, a tap raises Click at once and opens the dialog instead
            // of giving the field text focus.
            PickerText.FocusableInTouchMode = false;
            PickerText.Focusable = false;           
            // ORs the no-suggestions flag into the input type Forms already set, keeping its class
            // bits.
            PickerText.InputType |= InputTypes.TextFlagNoSuggestions;

            // PickerText already points at the current Control, so removing OnEditClick here
            // detaches the handler from that control before it is added again below.
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
                PickerText.Click -= OnEditClick;
            }

            if (e.NewElement != null)
            {
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
                PickerText.Click += OnEditClick;
            }
        }

        private void OnEditClick(object sender, EventArgs e)
        {
            OpenDialogPicker();
        }

        private void OpenDialogPicker()
        {
            var picker    = Element;
            var focusable = new NumberPicker(Context);

            // DefaultFocusHighlightEnabled only exists from API 26 (Oreo), so older devices skip
            // it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                focusable.DefaultFocusHighlightEnabled = false;

            // Keeps focus on the wheel itself rather than its inner edit field, so key input
            // drives the wheel.
            focusable.DescendantFocusability = DescendantFocusability.BlockDescendants;
            
            if (picker.Items != null && picker.Items.Any())
            {
                // The wheel positions are item indexes: for items "A", "", "C" the range is 0..2
                // and the shown values are "A", "  ", "C", with the blank item replaced by two
                // spaces.
                focusable.MaxValue = picker.Items.Count - 1;
                focusable.MinValue = 0;
                var values = picker.Items.Select(s => string.IsNullOrEmpty(s) ? "  " : s).ToArray();
                focusable.SetDisplayedValues(values);
                focusable.Value          = picker.SelectedIndex;
                focusable.Focusable      = true;
                focusable.FocusChange   +=  OnNumberPickerFocusChange;
                // Moving down from the wheel normally reaches the negative button first (Button2);
                // the lambda redirects focus to the positive button (Button1) in the same parent
                // when one is found.
                focusable.SetOnKeyListener(new NumberPickerKeyListener(() =>
                {
                    var nextView = focusable.FocusSearch(FocusSearchDirection.Down);                    
                    if(nextView.Id == global::Android.Resource.Id.Button2)
                    {
                        var parent = (ViewGroup)nextView.Parent;
                        var test   = parent.FindViewById(global::Android.Resource.Id.Button1);
                        
                        if(test != null)
                        {
                            nextView = test;
                        }
                    }
                    nextView.RequestFocus();
                }, false, false, default(TallyBy), 0, null));
            }
            else
            {
                // With no items the wheel shows a single row of spaces at index 0.
                focusable.MaxValue = 00;
                focusable.MinValue = 00;
                focusable.SetDisplayedValues(new[] {"   "});
                focusable.Value = 0;
            }   

            var layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            layout.AddView(focusable);

            var builder = new global::Android.App.AlertDialog.Builder(Context);
            builder.SetView(layout);
            // A null Title becomes an empty string.
            builder.SetTitle(picker.Title ?? "");
            builder.SetNegativeButton(global::Android.Resource.String.Cancel, (s, a) =>
            {
            });
            // Only OK changes the selection; Cancel and closing the dialog leave SelectedIndex as
            // it was.
            builder.SetPositiveButton(global::Android.Resource.String.Ok, (s, a) =>
            {
                var val = focusable.Value;
                Picker.SelectedIndex = val;
            });

            var dialog = builder.Create();
            dialog.DismissEvent += (sender, args) =>
            {
            };
            dialog.Show();
            // The dialog's window is set up once Show has run; a dim amount of 0.2 shades the
            // screen behind it lightly, on a scale where 1 is fully dark.
            dialog.Window.SetDimAmount(0.2f);
        }

        private void OnNumberPickerFocusChange(object sender, global::Android.Views.View.FocusChangeEventArgs e) => AndroidActions.NumberPickerFocusChange(sender, e);

        private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                // Disabled text uses the "str-epiColor-disabledText" resource turned into a
                // string; enabled text goes back to the same colour key used at setup.
                var textColor  = Element.IsEnabled ? Extensions.GetValueFromCustomKey(Application.Current.Resources, "AndroidPickerTextColor") : Application.Current.Resources["str-epiColor-disabledText"].ToString();
                PickerText.SetTextColor(Color.ParseColor(textColor));
            }
        }
    }
}
