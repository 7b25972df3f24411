// Stand-in for Mono.Android's Android.App, Android.Content and Android.OS members the apps call: a screenless device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest { public static class Permission { public const string Camera = "android.permission.CAMERA"; public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE"; public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE"; public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION"; } }
    public static class Resource
    {
        public static class Id { public const int Button1 = 0x01020019, Button2 = 0x0102001a, Button3 = 0x0102001b, Message = 0x0102000b, Content = 0x01020002, Title = 0x01020016; }
        public static class String { public const int Cancel = 0x01040000, Ok = 0x0104000a; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> v = new Dictionary<string, object>();
        public void PutString(string k, string s) => v[k] = s;
        public string GetString(string k) => v.TryGetValue(k, out var o) ? o as string : null;
    }
    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30 }
    public static class Build
    {
        public static string Model => "AndroidDevice";
        public static string Manufacturer => "Stand-in";
        /// <summary>
        /// These values are fixed in this stub: model, manufacturer, SDK level R and release 11,
        /// unlike Android, which reports the device it runs on.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.R; public static string Release => "11"; }
    }
    public static class Environment
    {
        public const string DirectoryDownloads = "Download", DirectoryDcim = "DCIM", DirectoryDocuments = "Documents";
        public static Java.IO.File ExternalStorageDirectory { get { Dir(Path.Combine("sdcard", DirectoryDownloads)); return Dir("sdcard"); } } // shared storage comes with its Download folder, as on a phone
        /// <summary>
        /// Public directories lie under DeviceHost.Folder, and reading them creates the folder on
        /// disk, unlike Android, whose public directory may not exist yet.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Dir(Path.Combine("sdcard", type));
        internal static Java.IO.File Dir(string sub) { var d = Path.Combine(DeviceHost.Folder, sub); Directory.CreateDirectory(d); return new Java.IO.File(d); }
    }
    public class Looper : Java.Lang.Object { public static Looper MainLooper { get; } = new Looper(); }
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper argument is ignored; every post goes to the Xamarin.Forms main thread, unlike
        /// Android, where a handler runs on its own looper's thread.
        /// </summary>
        public Handler(Looper l) { }
        public bool Post(Action a) { Xamarin.Forms.Device.BeginInvokeOnMainThread(a); return true; }
        public bool PostDelayed(Action a, long ms) { Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(ms), () => { a(); return false; }); return true; }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Keyboard = 0x10, KeyboardHidden = 0x20 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, SensorPortrait = 7 }
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }
    public partial class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        /// <summary>
        /// Every feature query gives false, and QueryIntentActivities always gives an empty list,
        /// so code that checks for a camera or for an app to handle an intent takes its "missing"
        /// branch.
        /// </summary>
        public bool HasSystemFeature(string name) => false;
        public IList<object> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<object>();
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
    public class Configuration : Java.Lang.Object { public Orientation Orientation { get; set; } = Orientation.Portrait; public float FontScale { get; set; } = 1f; }
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// A missing asset throws System.IO's FileNotFoundException or DirectoryNotFoundException,
        /// unlike Android, which throws Java.IO.FileNotFoundException, so a catch of
        /// Java.IO.IOException does not see it.
        /// </summary>
        public Stream Open(string name) => File.OpenRead(Path.Combine(DeviceHost.AssetsFolder, name));
        /// <summary>
        /// Only files are listed, not subfolders, unlike Android, which lists both; a missing
        /// folder gives an empty array.
        /// </summary>
        public string[] List(string path) => Directory.Exists(Path.Combine(DeviceHost.AssetsFolder, path)) ? Directory.GetFiles(Path.Combine(DeviceHost.AssetsFolder, path)).Select(Path.GetFileName).ToArray() : new string[0];
        public AssetFileDescriptor OpenFd(string name) => new AssetFileDescriptor { FileName = Path.Combine(DeviceHost.AssetsFolder, name) };
    }
    public class AssetFileDescriptor : Java.Lang.Object { public string FileName; public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor { Name = FileName }; public long StartOffset => 0; public long Length => new FileInfo(FileName).Length; }
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        internal static readonly Dictionary<string, int> AndroidIds = new Dictionary<string, int> { ["content"] = Android.Resource.Id.Content, ["action_bar_container"] = 0x010203a0, ["action_bar"] = 0x010203a1, ["numberpicker_input"] = 0x010203a2 };
        /// <summary>
        /// For the android package only the four ids in AndroidIds are known and any other name
        /// gives 0; for any other package the given package is ignored.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            defPackage == "android" ? (defType == "id" && AndroidIds.TryGetValue(name, out var id) ? id : 0) : DeviceHost.ResourceId(defType, name);
        public string GetString(int id) => id == Android.Resource.String.Ok ? "OK" : id == Android.Resource.String.Cancel ? "Cancel" : DeviceHost.StringResource(DeviceHost.ResourceName(id, "string"));
    }
}

namespace Android.Util
{
    /// <summary>
    /// The screen is fixed at 720 by 1280 at density 1.5, and ScaledDensity ignores FontScale,
    /// unlike Android, where it is density times font scale.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object { public float Density { get; set; } = 1.5f; public int WidthPixels { get; set; } = 720; public int HeightPixels { get; set; } = 1280; public float ScaledDensity => Density; }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }
    public class Size : Java.Lang.Object { public Size(int w, int h) { Width = w; Height = h; } public int Width { get; } public int Height { get; } }
    public static class Log
    {
        /// <summary>
        /// Each level writes "tag: msg" to standard error and returns 0, unlike Android, which
        /// returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Console.Error.WriteLine(tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) => Debug(tag, msg);
        public static int Info(string tag, string msg) => Debug(tag, msg);
    }
}

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method", ConnectivityService = "connectivity", WifiService = "wifi",
            LocationService = "location", CameraService = "camera", WindowService = "window", AudioService = "audio", TelephonyService = "phone";
        static readonly AssetManager assets = new AssetManager();
        public virtual AssetManager Assets => assets;
        public virtual Resources Resources => Resources.System;
        /// <summary>
        /// This gives the same context back, not a separate application context as on Android.
        /// </summary>
        public virtual Context ApplicationContext => this;
        public virtual string PackageName => DeviceHost.PackageName;
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual Java.IO.File FilesDir => Android.OS.Environment.Dir("files");
        public virtual Java.IO.File CacheDir => Android.OS.Environment.Dir("cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => Android.OS.Environment.Dir(Path.Combine("sdcard", "Android", "data", PackageName, "files", type ?? ""));
        /// <summary>
        /// Audio, telephony and any other name give null here, while Android returns a manager for
        /// the audio and phone services.
        /// </summary>
        public virtual object GetSystemService(string name) => name switch
        {
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            WindowService => new WindowManagerImpl(),
            WifiService => new Android.Net.Wifi.WifiManager(),
            CameraService => new Android.Hardware.Camera2.CameraManager(),
            PrintService => new Android.Print.PrintManager(),
            LocationService => new Android.Locations.LocationManager(),
            _ => null
        };
        /// <summary>
        /// The intent is only recorded in DeviceHost.StartedIntents; nothing starts, and no
        /// ActivityNotFoundException is thrown when no app could handle it, as Android would do.
        /// </summary>
        public virtual void StartActivity(Intent intent) => DeviceHost.StartedIntents.Add(intent);
        public virtual ComponentName StartService(Intent intent) { DeviceHost.StartedIntents.Add(intent); return null; }
        public virtual void SendBroadcast(Intent intent) => DeviceHost.StartedIntents.Add(intent);
        /// <summary>
        /// The receiver is never called and no sticky intent is returned, so broadcasts such as
        /// connectivity changes never arrive.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => null;
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) { }
    }
    public class ContextWrapper : Context { }
    public class ActivityNotFoundException : Java.Lang.Exception { public ActivityNotFoundException(string m) : base(m) { } }
    public class ContentResolver : Java.Lang.Object { }
    public class ComponentName : Java.Lang.Object { }
    public class IntentFilter : Java.Lang.Object { public IntentFilter(string action) { Action = action; } public string Action { get; } }
    public abstract class BroadcastReceiver : Java.Lang.Object { public abstract void OnReceive(Context context, Intent intent); }
    [Flags] public enum ActivityFlags { NewTask = 0x10000000, GrantReadUriPermission = 1, ClearTop = 0x4000000 }
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context c, Type t) { Component = t; }
        public Intent(string action, Android.Net.Uri uri, Context c, Type t) { Action = action; Data = uri; Component = t; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public Type Component { get; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; set; }
        public Intent SetAction(string a) { Action = a; return this; }
        public Intent SetPackage(string p) { Package = p; return this; }
        public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
        public Intent SetDataAndType(Android.Net.Uri d, string t) { Data = d; Type = t; return this; }
        public Intent PutExtra(string k, string v) { extras[k] = v; return this; }
        public Intent PutExtra(string k, bool v) { extras[k] = v; return this; }
        public Intent PutExtra(string k, int v) { extras[k] = v; return this; }
        public string GetStringExtra(string k) => extras.TryGetValue(k, out var o) ? o as string : null;
        public override string ToString() => $"{Action} {Data} {Type} {Component?.Name} {string.Join(",", extras.Select(e => e.Key + "=" + e.Value))}".Trim();
    }
    public interface IDialogInterface { void Dismiss(); void Cancel(); }
    public interface IDialogInterfaceOnKeyListener { bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e); }
    public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { Which = which; } public int Which { get; } }
    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
        public bool Handled { get; set; }
        public Keycode KeyCode { get; }
        public KeyEvent Event { get; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string s) => new Uri(s);
        public static Uri FromFile(Java.IO.File f) => new Uri("file://" + f.AbsolutePath);
        /// <summary>
        /// Path goes through System.Uri, which throws UriFormatException for a relative string such
        /// as a bare file name, where Android's getPath returns the path part.
        /// </summary>
        public string Path => new System.Uri(s).LocalPath;
        public override string ToString() => s;
    }
    public class NetworkInfo : Java.Lang.Object { public bool IsConnected => true; public bool IsAvailable => true; public bool IsConnectedOrConnecting => true; }
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        /// <summary>
        /// Whether a network shows depends on DeviceHost.Online; when it is on, the network always
        /// reports itself connected.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => DeviceHost.Online ? new NetworkInfo() : null;
    }
}
