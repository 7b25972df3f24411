// Stand-in for the Mono.Android and AndroidX members that VelroDex's Android part (002) calls and the rest of the stand-in lacks.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Content
{
    public abstract partial class Context
    {
        /// <summary>Starts the activity as Android does once the caller's lifecycle step is over: created, started and resumed, then in front.</summary>
        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
            // The new activity is made with its parameterless constructor on the next queue turn
            // and becomes DeviceHost.Activity; nothing here pauses or stops the activity that was
            // in front, as Android would.
            DeviceHost.Post(() => { var a = (Activity)Activator.CreateInstance(type); DeviceHost.Activity = a; a.Create(null); });
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public partial class Toolbar : Android.Widget.FrameLayout { public Toolbar(Context c) : base(c) { } }
    public class AppCompatImageButton : Android.Widget.ImageButton { public AppCompatImageButton(Context c) : base(c) { } }
    public class AppCompatImageView : Android.Widget.ImageView { public AppCompatImageView(Context c) : base(c) { } }
}

namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// A view with no window gets a fresh observer each time, so listeners added there never
        /// fire, unlike Android, which merges them into the window's observer once the view is
        /// attached; GlobalLayout fires only when DispatchOnGlobalLayout is called.
        /// </summary>
        public ViewTreeObserver ViewTreeObserver => Window.Of(this)?.TreeObserver ?? new ViewTreeObserver();
        /// <summary>
        /// The frame is just the root view's size at the origin, with no status bar or on-screen
        /// keyboard taken out, so code that compares it with the root height to spot the keyboard
        /// never sees it open.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect r) { var root = RootView; r.Left = 0; r.Top = 0; r.Right = root.Width; r.Bottom = root.Height; }
        public void GetFocusedRect(Rect r) { r.Left = 0; r.Top = 0; r.Right = Width; r.Bottom = Height; }
    }
    public partial class Window { internal ViewTreeObserver TreeObserver { get; } = new ViewTreeObserver(); }
    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        public void DispatchOnGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }
    public interface ISurfaceHolder { void AddCallback(ISurfaceHolderCallback callback); }
    public interface ISurfaceHolderCallback { void SurfaceCreated(ISurfaceHolder holder); void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height); void SurfaceDestroyed(ISurfaceHolder holder); }
    /// <summary>A surface nothing draws on; it keeps its callbacks.</summary>
    public class SurfaceView : View, ISurfaceHolder
    {
        readonly System.Collections.Generic.List<ISurfaceHolderCallback> callbacks = new System.Collections.Generic.List<ISurfaceHolderCallback>();
        public SurfaceView(Context c) : base(c) { }
        public ISurfaceHolder Holder => this;
        /// <summary>
        /// The callbacks are kept but none is ever called, so code that waits for SurfaceCreated
        /// never runs.
        /// </summary>
        public void AddCallback(ISurfaceHolderCallback callback) => callbacks.Add(callback);
    }
}

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; } = 0;
        public float Scale { get; private set; } = 1;
        public bool PostRotate(float degrees) { Rotation += degrees; return true; }
        /// <summary>
        /// Only the rotation angle and the x scale are kept: sy is ignored, and no translation or
        /// skew exists, unlike Android's full 3 by 3 matrix.
        /// </summary>
        public bool PostScale(float sx, float sy) { Scale *= sx; return true; }
    }
    public partial class Bitmap
    {
        /// <summary>
        /// Only the new size is worked out; pixels, x and y are ignored. For w 640, h 480, a 90
        /// degree rotation and scale 0.5, 90 / 90 is odd, so sides swap: 240 by 320. A 45 degree
        /// turn gives 0 and keeps 640 by 480, where Android would grow the bounding box.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int w, int h, Matrix m, bool filter)
            => m != null && ((int)m.Rotation / 90) % 2 != 0 ? new Bitmap { Width = (int)(h * m.Scale), Height = (int)(w * m.Scale) } : new Bitmap { Width = (int)(w * (m?.Scale ?? 1)), Height = (int)(h * (m?.Scale ?? 1)) };
        public System.Threading.Tasks.Task<bool> CompressAsync(CompressFormat f, int q, System.IO.Stream s) => System.Threading.Tasks.Task.FromResult(Compress(f, q, s));
    }
    public static partial class BitmapFactory { public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] d, int o, int l) => System.Threading.Tasks.Task.FromResult(DecodeByteArray(d, o, l)); }
}

namespace Android.Hardware
{
    /// <summary>The legacy camera API; this device has no camera (CameraManager lists none), so Open fails as Android's does.</summary>
    public class Camera : Java.Lang.Object
    {
        Camera() { }
        public static int NumberOfCameras => 0;
        /// <summary>
        /// Android throws Java.Lang.RuntimeException here; this Java.Lang.Exception is not caught
        /// by a catch of RuntimeException.
        /// </summary>
        public static Camera Open(int cameraId) => throw new Java.Lang.Exception("Fail to connect to camera service");
        public static void GetCameraInfo(int cameraId, CameraInfo info) => throw new Java.Lang.Exception("Unknown camera ID");
        Parameters parameters = new Parameters();
        public Parameters GetParameters() => parameters;
        public void SetParameters(Parameters p) => parameters = p;
        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder) { }
        public void SetPreviewCallback(IPreviewCallback cb) { }
        public void SetDisplayOrientation(int degrees) { }
        public void StartPreview() { }
        public void StopPreview() { }
        public void Release() { }
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg) { }
        public interface IPictureCallback { void OnPictureTaken(byte[] data, Camera camera); }
        public interface IPreviewCallback { void OnPreviewFrame(byte[] data, Camera camera); }
        public interface IShutterCallback { void OnShutter(); }
        public class Size : Java.Lang.Object { public int Width; public int Height; }
        public class CameraInfo : Java.Lang.Object { public int Orientation; public int Facing; }
        public class Parameters : Java.Lang.Object
        {
            public string FocusMode { get; set; }
            public string FlashMode { get; set; }
            public System.Collections.Generic.IList<string> SupportedFlashModes { get; } = null;
            public System.Collections.Generic.IList<string> SupportedFocusModes { get; } = null;
            public System.Collections.Generic.IList<Size> SupportedPreviewSizes { get; } = new System.Collections.Generic.List<Size>();
            public Size PreviewSize { get; private set; }
            public void SetPreviewSize(int w, int h) => PreviewSize = new Size { Width = w, Height = h };
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
    }
}

namespace AndroidX.ExifInterface.Media
{
    /// <summary>Keeps the tags set on a picture file beside it, as name=value lines.</summary>
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation", TagDatetime = "DateTime", TagGpsLatitude = "GPSLatitude", TagGpsLongitude = "GPSLongitude";
        readonly string path; readonly System.Collections.Generic.Dictionary<string, string> tags = new System.Collections.Generic.Dictionary<string, string>();
        public ExifInterface(string path) { this.path = path; }
        public void SetAttribute(string tag, string value) => tags[tag] = value;
        public string GetAttribute(string tag) => tags.TryGetValue(tag, out var v) ? v : null;
        /// <summary>
        /// Coordinates are stored as signed decimal degrees in invariant culture, unlike Android,
        /// which writes degree, minute and second rationals with a separate N/S or E/W reference
        /// tag.
        /// </summary>
        public void SetGpsInfo(Android.Locations.Location l) { tags[TagGpsLatitude] = l.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture); tags[TagGpsLongitude] = l.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        /// <summary>
        /// Tags go to a text file beside the picture, not into the picture's EXIF block, and the
        /// constructor does not read that file, so a new instance gives null for tags saved before,
        /// unlike Android, which reads the file's own tags.
        /// </summary>
        public void SaveAttributes() => System.IO.File.WriteAllLines(path + ".exif", System.Linq.Enumerable.Select(tags, t => t.Key + "=" + t.Value));
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class ContentFrameLayout : Android.Widget.FrameLayout { public ContentFrameLayout(Context c) : base(c) { } }
    public partial class ActionMenuView : Android.Widget.LinearLayout { public ActionMenuView(Context c) : base(c) { } }
    public partial class Toolbar { public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; } }
}

namespace Java.Lang
{
    public partial class Integer { public static string ToString(int i, int radix) => i < 0 ? "-" + System.Convert.ToString(-(long)i, radix) : System.Convert.ToString(i, radix); }
}

namespace AndroidX.ExifInterface.Media
{
    public partial class ExifInterface
    {
        public void SetAltitude(double altitude) => tags["GPSAltitude"] = altitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// The same decimal form as SetGpsInfo is written here, so GetAttribute gives "52.5" rather
        /// than Android's rational text.
        /// </summary>
        public void SetLatLong(double latitude, double longitude) { tags[TagGpsLatitude] = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture); tags[TagGpsLongitude] = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }
}

namespace Android.Views
{
    public partial class View
    {
        public static int ResolveSize(int size, int measureSpec)
        {
            var mode = (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000)); var specSize = measureSpec & 0x3FFFFFFF;
            return mode == MeasureSpecMode.Exactly ? specSize : mode == MeasureSpecMode.AtMost ? System.Math.Min(size, specSize) : size;
        }
        /// <summary>
        /// Both minimums are always 0, unlike Android, which takes the larger of the view's minimum
        /// size and its background's size.
        /// </summary>
        public int SuggestedMinimumWidth => 0;
        public int SuggestedMinimumHeight => 0;
    }
    public partial class ViewGroup { public bool TransitionGroup { get; set; } }
    public partial class Window { public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; } }
}

namespace Android.Runtime
{
    /// <summary>
    /// This is a plain cast that throws InvalidCastException when the object is not already of type
    /// T, unlike Android's JavaCast, which can wrap the Java object in a new managed peer for an
    /// interface it implements.
    /// </summary>
    public static class Extensions { public static T JavaCast<T>(this object instance) where T : class => (T)instance; }
}

namespace Android.App
{
    public partial class ActionBar
    {
        readonly System.Collections.Generic.List<Tab> tabs = new System.Collections.Generic.List<Tab>();
        public Android.Graphics.Drawables.Drawable BackgroundDrawable { get; private set; }
        public int HomeAsUpIndicator { get; private set; }
        public void SetHomeAsUpIndicator(int resId) => HomeAsUpIndicator = resId;
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) => BackgroundDrawable = d;
        /// <summary>
        /// The drawable is ignored, unlike SetBackgroundDrawable, which keeps it.
        /// </summary>
        public void SetStackedBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public int TabCount => tabs.Count;
        public Tab GetTabAt(int index) => tabs[index];
        public Tab SelectedTab { get; private set; }
        public void SelectTab(Tab tab) => SelectedTab = tab;
    }
}

namespace Java.IO { public class FileNotFoundException : Java.Lang.Exception { public FileNotFoundException() : base("file not found") { } } }

namespace AndroidX.AppCompat.Widget
{
    public partial class ActionMenuView { public Android.Views.IMenu Menu { get; } = new Android.Views.Menu(); }
}

namespace Android.App
{
    public partial class Dialog { public event EventHandler CancelEvent; }
    public partial class AlertDialog
    {
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-1, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-2, text, handler);
    }
    public partial class DatePickerDialog : Android.Widget.DatePicker.IOnDateChangedListener
    {
        public virtual void OnDateChanged(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth) => DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
    }
}

namespace Android.Widget
{
    public partial class DatePicker { public bool SpinnersShown { get; set; } = true; public bool CalendarViewShown { get; set; } }
    public partial class TextView { public void SetTextColor(Android.Content.Res.ColorStateList colors) => SetTextColor(new Android.Graphics.Color(colors.DefaultColor)); }
}

namespace Android.Views
{
    public partial class View { public ViewStates WindowVisibility => Window.Of(this) != null ? ViewStates.Visible : ViewStates.Gone; }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ViewExtensions { public static void RemoveFromParent(this global::Android.Views.View view) => (view?.Parent as global::Android.Views.ViewGroup)?.RemoveView(view); }
}

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Activity Activity { get; internal set; }
    }
}

namespace Android.Preferences
{
    public class PreferenceFragment : Android.App.Fragment
    {
        public PreferenceFragment() { }
        protected PreferenceFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Content
{
    public interface ISharedPreferences : Android.Runtime.IJavaObject { }
    public interface ISharedPreferencesOnSharedPreferenceChangeListener : Android.Runtime.IJavaObject { void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key); }
}

namespace Java.Interop
{
    /// <summary>JNI calls into Java classes. This device runs no Java VM, so a bound Java library's classes are not there: calls fail as Android does for a missing class.</summary>
    public partial class JniPeerMembers
    {
        readonly string jniPeerTypeName;
        public JniType JniPeerType => new JniType(jniPeerTypeName ?? ManagedPeerType.FullName);
        public JniInstanceMethods InstanceMethods => new JniInstanceMethods(this);
        public JniStaticMethods StaticMethods => new JniStaticMethods(this);
        /// <summary>
        /// The error is a plain Java.Lang.Exception whose message names NoClassDefFoundError, so a
        /// catch of Java.Lang.NoClassDefFoundError or Java.Lang.Error does not see it, as it would
        /// on Android.
        /// </summary>
        internal Java.Lang.Exception Missing(string member) => new Java.Lang.Exception("java.lang.NoClassDefFoundError: " + (jniPeerTypeName ?? ManagedPeerType.FullName) + " (" + member + ")");
        internal JniPeerMembers(string jniPeerTypeName, Type managedPeerType, int _) : this(jniPeerTypeName, managedPeerType) { this.jniPeerTypeName = jniPeerTypeName; }
    }
    public struct JniObjectReference { public JniObjectReference(IntPtr handle) { Handle = handle; } public IntPtr Handle { get; } }
    /// <summary>
    /// The peer reference always holds a zero handle, as no Java class is loaded.
    /// </summary>
    public class JniType { public JniType(string name) { Name = name; } public string Name { get; } public JniObjectReference PeerReference => new JniObjectReference(IntPtr.Zero); }
    public unsafe class JniInstanceMethods
    {
        readonly JniPeerMembers members;
        internal JniInstanceMethods(JniPeerMembers m) { members = m; }
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => throw members.Missing("<init>" + constructorSignature);
        public void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters) => throw members.Missing("<init>" + constructorSignature);
        public void InvokeAbstractVoidMethod(string encodedMember, Java.Lang.Object self, JniArgumentValue* parameters) => throw members.Missing(encodedMember);
    }
    public unsafe class JniStaticMethods
    {
        readonly JniPeerMembers members;
        internal JniStaticMethods(JniPeerMembers m) { members = m; }
        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => throw members.Missing(encodedMember);
        public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => throw members.Missing(encodedMember);
    }
}

namespace Android.Runtime
{
    public class XAPeerMembers : Java.Interop.JniPeerMembers { public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType, 0) { } }
}

namespace Java.Lang
{
    public partial class Object { protected void SetHandle(IntPtr value, Android.Runtime.JniHandleOwnership transfer) { } }
}

namespace Android.App
{
    public partial class Activity { protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { } }
}

namespace Xamarin.Forms.Platform.Android
{
    public partial class MasterDetailRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<MasterDetailPage> e) { base.OnElementChanged(e); OnElementChanged(e.OldElement, e.NewElement); }
        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement) { }
    }
}
