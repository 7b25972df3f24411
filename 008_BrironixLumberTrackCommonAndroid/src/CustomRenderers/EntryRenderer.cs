/*
 * Customises every Xamarin.Forms Entry on Android. The native field gets a transparent background
 * and no keyboard suggestions, and it selects all its text when focused. The Back key is caught
 * before the input method sees it, so it can close the soft keyboard.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.EntryRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class EntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        public EntryRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            this.Control?.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            if (Control != null)
            {
                // OR keeps the input type flags already set from the Entry's keyboard and only
                // adds the no-suggestions flag.
                Control.InputType |= InputTypes.TextFlagNoSuggestions;
            }
           
        }

        protected override FormsEditText CreateNativeControl()
        {
            FormsEditText control = base.CreateNativeControl();
            // Because everything is selected on focus, the first keystroke replaces the old value.
            control.SetSelectAllOnFocus(true);
            control.ShowSoftInputOnFocus = true;
            return control;
        }
        /// <summary>
        /// Dispatch KeyEvent Pre-Ime
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool DispatchKeyEventPreIme(KeyEvent  e)
        {
            InputMethodManager imm = (InputMethodManager) Forms.Context.GetSystemService(global::Android.Content.Context.InputMethodService);

            // Only Back is consumed. Back down returns true at once. Back up hides the keyboard
            // and returns whether it was hidden, so with no keyboard showing the up event falls
            // through. Every other key returns false.
            return e.KeyCode == Keycode.Back && 
                   (e.Action == KeyEventActions.Down ||  
                    imm.HideSoftInputFromWindow(this.WindowToken, HideSoftInputFlags.None)
                   );  
        }

    }
}
