using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    /// <summary>A focusable element of a page: its native view, its renderer and the VelroDex control it belongs to.</summary>
    public class ElementMapping
    {
        public global::Android.Views.View NativeView { get; set; }
        public VisualElement View { get; set; }
        public IVisualElementRenderer Renderer { get; set; }
        public ContentPage Page { get; set; }
        public VisualElement VelroDexControl { get; set; }
        public global::Android.Views.View NativeVelroDexControl { get; set; }
    }
}
