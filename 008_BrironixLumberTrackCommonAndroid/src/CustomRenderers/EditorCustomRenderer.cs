/*
 * Replaces the Android renderer for every Forms Editor. It clears the native background and
 * intercepts the Back key before the input method handles it, so that Back closes the soft
 * keyboard.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Brironix.LumberTrack.Common.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.EditorCustomRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class EditorCustomRenderer : EditorRenderer
    {
        public EditorCustomRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        Editor edit;
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            edit = Element;
            Control?.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        }

        public override bool DispatchKeyEventPreIme(KeyEvent e)
        {
            var InputService = (InputMethodManager)Xamarin.Forms.Forms.Context.GetSystemService("input_method");

            // A Back key-down is always consumed and nothing else happens. On the following Back
            // key-up, the short-circuit reaches HideSoftInputFromWindow, and the event is consumed
            // only if that call reports the keyboard was hidden. Any other key returns false and
            // is not consumed.
            return e.KeyCode == Keycode.Back &&
                   (e.Action == KeyEventActions.Down
                    || InputService.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None));
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }
    }
}
