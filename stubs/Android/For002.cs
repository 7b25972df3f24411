// Stand-in for the Mono.Android and AndroidX members that VelroDex's Android part (002) calls and the rest of the stand-in lacks.
using System;
using Android.App;
using Android.Content;

namespace Android.Content
{
    public abstract partial class Context
    {
        /// <summary>Starts the activity as Android does once the caller's lifecycle step is over: created, started and resumed, then in front.</summary>
        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
            DeviceHost.Post(() => { var a = (Activity)Activator.CreateInstance(type); DeviceHost.Activity = a; a.Create(null); });
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Widget.FrameLayout { public Toolbar(Context c) : base(c) { } }
    public class AppCompatImageButton : Android.Widget.ImageButton { public AppCompatImageButton(Context c) : base(c) { } }
    public class AppCompatImageView : Android.Widget.ImageView { public AppCompatImageView(Context c) : base(c) { } }
}
