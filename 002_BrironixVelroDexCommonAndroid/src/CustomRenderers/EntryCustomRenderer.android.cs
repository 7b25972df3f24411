/*
 * Customises every Forms Entry on Android around whether the application object reports a physical
 * keyboard. The native edit text is created so the soft keyboard does not pop up on focus when a
 * physical keyboard is in use. Element setup then rewrites the input-type flags for suggestions,
 * capitals and passwords. Key handling before the IME, focus and editor-action events go to shared
 * ITextRenderer extension helpers, and the base renderer is the fallback for keys.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;

using Widget = Android.Widget;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
using ANDROID = Android;
using Android.Text.Method;
using Android.Text;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.EntryCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class EntryCustomRenderer : global::Xamarin.Forms.Platform.Android.EntryRenderer, ITextRenderer
    {
        public EntryCustomRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Looked up again on every access through the Forms context.
        /// </summary>
        public InputMethodManager InputMethodManager => (InputMethodManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.InputMethodService);

        public bool SoftKeyboardHasBeenForced { get; set; }

        public bool IsOnFocusEffectRunning { get; set; }

        /// <summary>
        /// Subclasses can override this to report true.
        /// </summary>
        public virtual bool IsInstantSoftKeyboard => false;

        public override bool DispatchKeyEventPreIme(KeyEvent e)
        {
            // The shared helper runs first; the base dispatch runs only when the helper returns
            // false.
            return this.DispatchKeyEventPreIme<EntryCustomRenderer>(e) || base.DispatchKeyEventPreIme(e);
        }

        protected override Xamarin.Forms.Platform.Android.FormsEditText CreateNativeControl()
        {
            var app = Application.Current.ToVelroDexApplication<VelroDexApplication>();
            var control = base.CreateNativeControl();
            control.ShowSoftInputOnFocus = !app.PhysicalKeyboard;
            return control;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            this.OnElementChanged<EntryCustomRenderer, Xamarin.Forms.Entry, Xamarin.Forms.Platform.Android.FormsEditText>(e);
            if (Control != null)
            {
                // True when the no-suggestions flag is already set; the type is then reset to
                // plain text with only that flag, which drops any other class or flags.
                if ((Control.InputType | InputTypes.TextFlagNoSuggestions) == (Control.InputType))
                {
                    Control.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
                }

                if (Element.IsPassword)
                {
                    // With a physical keyboard the input type becomes a text password type and
                    // replaces the flags set above; in both cases the characters are masked.
                    if (((VelroDexApplication)VelroDexApplication.CurrentApplication).PhysicalKeyboard)
                    {
                        Control.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
                    }

                    Control.TransformationMethod = PasswordTransformationMethod.Instance;
                }
                else
                {
                    // Numeric entries keep their input type. Example: ClassText |
                    // TextFlagNoSuggestions | TextFlagCapSentences is first reset to ClassText |
                    // TextFlagNoSuggestions, then gains TextFlagCapCharacters here.
                    if (Element.Keyboard != Keyboard.Numeric)
                    {
                        Control.InputType = Control.InputType | InputTypes.TextFlagNoSuggestions | InputTypes.TextFlagCapCharacters;
                    }
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var app = (VelroDexApplication)Xamarin.Forms.Application.Current;
            // With a physical keyboard, new element text is copied to the native control before
            // base handling, and only when it differs. A focused control then has its caret placed
            // after the last character.
            if (e.PropertyName == Xamarin.Forms.Entry.TextProperty.PropertyName && app.PhysicalKeyboard && Control.Text != Element.Text)
            {
                Control.Text = Element.Text;
                if (Control.IsFocused)
                {
                    ((Widget.EditText)(Control)).SetSelection(Control.Text.Length);
                }
            }
            base.OnElementPropertyChanged(sender, e);
        }

        void ITextRenderer.OnElementFocused(object sender, FocusEventArgs e)
        {
            this.OnElementFocused<EntryCustomRenderer, Entry, Xamarin.Forms.Platform.Android.FormsEditText>(sender, e);
        }

        void ITextRenderer.OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            this.OnEditorAction<EntryCustomRenderer, Entry, Xamarin.Forms.Platform.Android.FormsEditText>(sender, e);
        }

        void ITextRenderer.SendCompleted()
        {
            (Element as IEntryController)?.SendCompleted();
        }

        Xamarin.Forms.Color ITextRenderer.TextColorElement
        {
            get
            {
                // Without an element the getter yields the default Color and the setter does
                // nothing; the setter also skips writing an unchanged colour.
                if (Element == null)
                {
                    return default(Color);
                }

                return Element.TextColor;
            }
            set
            {
                if (Element != null && Element.TextColor != value)
                {
                    Element.TextColor = value;
                }
            }
        }
    }
}
