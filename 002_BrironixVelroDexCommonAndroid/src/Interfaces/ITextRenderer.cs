/*
 * Contract for Android text renderers: the input method manager, soft-keyboard and focus-effect
 * flags, handlers for element focus and editor actions, a completion signal and the element's text
 * colour.
 */
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Android.Interfaces
{
    public interface ITextRenderer
    {
        InputMethodManager InputMethodManager { get; }

        bool IsInstantSoftKeyboard { get; }

        bool SoftKeyboardHasBeenForced { get; set; }

        bool IsOnFocusEffectRunning { get; set; }

        void OnElementFocused(object sender, FocusEventArgs e);

        void OnEditorAction(object sender, TextView.EditorActionEventArgs e);

        void SendCompleted();

        Color TextColorElement { get; set; }
    }
}
