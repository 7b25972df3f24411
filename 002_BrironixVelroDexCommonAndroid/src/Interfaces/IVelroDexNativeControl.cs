using Android.Views;

namespace Brironix.VelroDex.Common.Android.Interfaces
{
    /// <summary>
    /// Exposes the Android view behind a control; TNativeView must derive from View.
    /// </summary>
    public interface IVelroDexNativeControl<TNativeView> : IVelroDexNativeControl where TNativeView : View
    {
        TNativeView NativeControl { get; }
    }

    /// <summary>Marks a view that wraps a VelroDex native control.</summary>
    public interface IVelroDexNativeControl { }
}
