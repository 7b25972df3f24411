// Stand-in for the Mono.Android media, wifi, settings and AndroidX members the apps call: the device grants permissions and records sounds.
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Android reports a runtime permission as denied until the user grants it. This stub reports
    /// every permission as Granted.
    /// </summary>
    public static class ContextCompat { public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted; }
    public class FileProvider : Java.Lang.Object { public static Android.Net.Uri GetUriForFile(Context c, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath); }
}
namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// No dialog is shown. Every requested permission comes back Granted in a posted
        /// OnRequestPermissionsResult call.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, Array.ConvertAll(permissions, p => Permission.Granted)));
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }
}
namespace Android.Media
{
    public enum Stream { Music = 3 }
    public enum ChannelOut { Mono = 4, Stereo = 12 }
    public enum Encoding { Pcm16bit = 2, Pcm8bit = 3 }
    public enum AudioTrackMode { Static = 0, Stream = 1 }
    public class AudioTrack : Java.Lang.Object
    {
        readonly int rate;
        int bytes;
        public AudioTrack(Stream stream, int sampleRate, ChannelOut channel, Encoding encoding, int bufferSize, AudioTrackMode mode) { rate = sampleRate; }
        public int Write(byte[] data, int offset, int size) { bytes += size; return size; }
        public void Play() => DeviceHost.Sounds.Add($"pcm {rate} Hz, {bytes} bytes");
        public void Stop() { }
        public void Release() { }
    }
    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        public event EventHandler Completion;
        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => source = fd.Name;
        public void SetDataSource(string path) => source = path;
        public void Prepare() { }
        /// <summary>
        /// Android raises Completion when playback ends. Here it is raised at once, inside Start.
        /// </summary>
        public void Start() { DeviceHost.Sounds.Add("play " + source); Completion?.Invoke(this, EventArgs.Empty); }
        public void Stop() { }
        public void Release() { }
        public void Reset() { }
    }
}
namespace Java.IO { public class FileDescriptor : Java.Lang.Object { internal string Name; } }
namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object { public string MacAddress => DeviceHost.MacAddress; public string SSID => "\"device\""; }
    public class WifiManager : Java.Lang.Object { public WifiInfo ConnectionInfo { get; } = new WifiInfo(); public bool IsWifiEnabled => DeviceHost.Online; }
}
namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? DeviceHost.MacAddress.Replace(":", "").ToLowerInvariant() : null;
        }
    }
}
namespace Android.Hardware.Camera2 { public partial class CameraManager : Java.Lang.Object { public string[] GetCameraIdList() => new[] { "0" }; } } // one camera: it answers scans with the device's "scan CODE"
namespace Android.Telephony { public class TelephonyManager : Java.Lang.Object { public string DeviceId => null; } }
namespace Android.Speech.Tts { public class TextToSpeech : Java.Lang.Object { } }
namespace Android.Graphics { public class Font : Java.Lang.Object { } }
