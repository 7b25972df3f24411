/*
 * Supplies accessibility values from the current Android context, registered as a Xamarin.Forms
 * dependency for IDependencyAccessibility.
 */
using Android.App;
using Android.Views;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyAccessibilityImpl))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    class DependencyAccessibilityImpl : IDependencyAccessibility
    {
        public float FontScale
        {
            get
            {
                // The user's system font scale from the current configuration.
                return Forms.Context.Resources.Configuration.FontScale;
            }
        }

        /// <summary>
        /// Sends a left-Shift down then up to the activity, so no Shift press is left held.
        /// </summary>
        public void RemoveTouchMode()
        {
            ((Activity)Forms.Context).DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.ShiftLeft));
            ((Activity)Forms.Context).DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.ShiftLeft));
        }
    }
}
