/*
 * Renders every Forms Picker as a transparent, read-only text field that opens an alert dialog
 * holding a number picker when it is clicked. Setup styles the field from application resources,
 * copies the font size and attributes from the nearest VelroDexPicker ancestor, keeps following
 * that ancestor's change events, and moves the Click handler from the old element to the new one.
 * OK writes the number picker's value to the element's SelectedIndex, and Cancel leaves it alone.
 * In the dialog, keys move focus downward toward the OK button, and the key listener is given a
 * callback that dismisses the dialog.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Android.Listeners;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using System;
using Android;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using ANDROID = Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.PickerCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    /// <summary>
    /// Picker renderer that shows a read-only field and opens a number-picker dialog on click,
    /// following font changes from an enclosing VelroDexPicker.
    /// </summary>
    public class PickerCustomRenderer : PickerRenderer, IVelroDexPickerRenderer
    {
        /// <summary>
        /// Holds the most recently opened dialog; each OpenPickerDialog call replaces it, and the
        /// key listener's close callback dismisses whatever it holds when that callback fires.
        /// </summary>
        private AlertDialog dialog;

        public PickerCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            var native = Control;
            string textColor = Xamarin.Forms.Application.Current.Resources["PickerTextColor"].ToString();
            string backgroundColor = Xamarin.Forms.Application.Current.Resources["PickerBackGroundColor"].ToString();

            native.SetTextColor(ANDROID.Graphics.Color.ParseColor(textColor));

            // Vertical padding is removed while horizontal padding is kept.
            native.SetPadding(native.PaddingLeft, 0, native.PaddingRight, 0);

            Control?.SetBackgroundColor(ANDROID.Graphics.Color.Transparent);
            Control.InputType = Control.InputType | ANDROID.Text.InputTypes.Null;
            // Without focus in touch mode, a tap raises Click directly instead of first moving
            // focus to the field.
            Control.FocusableInTouchMode = false;

            // Font size and attributes come from the nearest VelroDexPicker ancestor and are
            // applied at once, then kept in step by its events.
            var parent = GenericFunctions.FindAncestor(Element, typeof(VelroDexPicker)) as VelroDexPicker;

            if (parent != null)
            {
                parent.FontResized += OnFontResized;
                parent.FontAttributesChanged += OnFontAttributtesChanged;
                OnFontAttributtesChanged(this, parent.FontAttributes);
                OnFontResized(this, parent.FontSize);
            }



            if (e.OldElement != null)
            {
                Control.Click -= OnControlClicked;
            }

            if (e.NewElement != null)
            {
                Control.Click += OnControlClicked;
            }
        }

        private void OnFontAttributtesChanged(object sender, FontAttributes e)
        {
            // Each new typeface is derived from the current one, so its family is kept; any
            // combination not matched here, such as None, yields Normal.
            if (e == FontAttributes.Bold)
            {
                Control.Typeface = ANDROID.Graphics.Typeface.Create(Control.Typeface, ANDROID.Graphics.TypefaceStyle.Bold);
            }

            else if (e == FontAttributes.Italic)
            {
                Control.Typeface = ANDROID.Graphics.Typeface.Create(Control.Typeface, ANDROID.Graphics.TypefaceStyle.Italic);
            }

            else if (e == (FontAttributes.Bold | FontAttributes.Italic))
            {
                Control.Typeface = ANDROID.Graphics.Typeface.Create(Control.Typeface, ANDROID.Graphics.TypefaceStyle.BoldItalic);
            }

            else
            {
                Control.Typeface = ANDROID.Graphics.Typeface.Create(Control.Typeface, ANDROID.Graphics.TypefaceStyle.Normal);
            }

        }

        private void OnFontResized(object sender, double e)
        {
            // The double is narrowed to float, and TextView's TextSize setter reads it as scaled
            // pixels.
            this.Control.TextSize = (float)e;
        }

        private void OnControlClicked(object sender, EventArgs e)
        {
            OpenPickerDialog();
        }


        public static BaseActivity CurrentActivity
        {
            get { return (BaseActivity)Xamarin.Forms.Forms.Context; }
        }

        public void OpenPickerDialog()
        {
            var app = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            var currentPage = (VelroDexContentPage)app.WorkingPage;

            // The working page is cast to VelroDexContentPage, and no dialog opens while that page
            // reports busy.
            if (currentPage.IsBusy)
            {
                return;
            }

            var builder = new AlertDialog.Builder(Context);
            var model = Element;

            // The number picker starts at the element's current SelectedIndex.
            var layout = new VelroDexNumberPicker(Forms.Context, model.Items, model.SelectedIndex);


            layout.KeyListener = new NumberPickerKeyListener(
                () => {
                    var nextView = layout.FocusSearch(ANDROID.Views.FocusSearchDirection.Down);

                    // When the next focus target is the dialog's negative button, focus jumps to
                    // the positive button if that button can be found.
                    if (nextView.Id == ANDROID.Resource.Id.Button2)
                    {
                        var doneButton = ((ANDROID.Views.ViewGroup)nextView.Parent).FindViewById(ANDROID.Resource.Id.Button1);
                        if (doneButton != null)
                        {
                            nextView = doneButton;
                        }
                    }
                    nextView.RequestFocus();
                },
                forceSelectionAfterNumberTyped: false,
                closeWhenNumberTyped: () => dialog.Dismiss());

            builder.SetView(layout);
            builder.SetTitle(model.Title ?? "");
            // Cancel needs no work: the alert dialog closes itself and SelectedIndex stays as it
            // was.
            builder.SetNegativeButton(ANDROID.Resource.String.Cancel, (s, a) =>
            {
                
            });
            builder.SetPositiveButton(ANDROID.Resource.String.Ok, (s, a) =>
            {                
                model.SelectedIndex = layout.Value;                
            });

            dialog = builder.Create();

            // Runs on every dismissal, whether through OK, Cancel or the key callback, and clears
            // the page's busy flag.
            dialog.DismissEvent += (sender, args) => { currentPage.IsBusy = false; };

            dialog.Show();

            // Under an AppCompat activity the window is widened to the parent's width after Show,
            // and its height wraps the content.
            if(CurrentActivity.IsAppCompat)
            {
                dialog.Window.SetLayout(ANDROID.Views.ViewGroup.LayoutParams.MatchParent, ANDROID.Views.ViewGroup.LayoutParams.WrapContent);
            }
        }





        /// <summary>
        /// On gaining focus, plays a 40 ms pulse around the view's centre: it scales to 90% over 20
        /// ms, then back to 100% over the next 20 ms, with both steps sharing a linear
        /// interpolator.
        /// </summary>
        private void OnNumberPickerFocusChanged(object sender, ANDROID.Views.View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                ANDROID.Views.Animations.Animation scaleUp = new ANDROID.Views.Animations.ScaleAnimation(1f, 0.9f, 1f, 0.9f, ANDROID.Views.Animations.Dimension.RelativeToSelf, .5f, ANDROID.Views.Animations.Dimension.RelativeToSelf, .5f);
                scaleUp.Duration = 20;

                ANDROID.Views.Animations.Animation scaleDown = new ANDROID.Views.Animations.ScaleAnimation(.9f, 1f, .9f, 1f, ANDROID.Views.Animations.Dimension.RelativeToSelf, .5f, ANDROID.Views.Animations.Dimension.RelativeToSelf, .5f);
                scaleDown.Duration = 20;
                scaleDown.StartOffset = 20;

                ANDROID.Views.Animations.Animation anim = new ANDROID.Views.Animations.AnimationSet(true);
                anim.Interpolator = new ANDROID.Views.Animations.LinearInterpolator();
                ((ANDROID.Views.Animations.AnimationSet)anim).AddAnimation(scaleUp);
                ((ANDROID.Views.Animations.AnimationSet)anim).AddAnimation(scaleDown);

                ((ANDROID.Widget.NumberPicker)sender).StartAnimation(anim);
            }
        }


    }
}
