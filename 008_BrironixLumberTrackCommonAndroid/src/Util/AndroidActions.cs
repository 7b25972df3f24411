/*
 * Static helpers for Android input feedback. NumberPickerFocusChange handles focus changes: when a
 * NumberPicker gains focus, it plays a brief shrink-and-restore pulse on it. PressKey injects a
 * key press through Instrumentation on a background task.
 */
using Android.App;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Java.Lang;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public static class AndroidActions
    {
        public static void NumberPickerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {          
                // Scales the picker to 90% around its centre over 20 ms. The second animation
                // starts at offset 20 and scales back, so the whole pulse lasts 40 ms.
                Animation fadeOutAnimation = new ScaleAnimation(1f, 0.9f, 1f, 0.9f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                fadeOutAnimation.Duration = 20;

                Animation fadeInAnimation = new ScaleAnimation(0.9f, 1f, 0.9f, 1f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                fadeInAnimation.Duration = 20;
                fadeInAnimation.StartOffset = 20;

                var animationSet = new AnimationSet(true);
                animationSet.Interpolator = new LinearInterpolator();
                animationSet.AddAnimation(fadeOutAnimation);
                animationSet.AddAnimation(fadeInAnimation);

                ((NumberPicker)sender).StartAnimation(animationSet);
            }
        }

        public static void PressKey(Keycode key)
        {
            // Runs on a pool thread because SendKeyDownUpSync blocks until the event is handled
            // and may not be called from the main thread.
            Task.Run(() =>
            {                                
                Instrumentation inst = new Instrumentation();
                inst.SendKeyDownUpSync(key);
            });
        }       
    }
}
