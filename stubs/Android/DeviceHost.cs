// Stand-in device state: where the app lives, its main-thread queue, open dialogs and what it asked the phone to do.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Android
{
    public static class DeviceHost
    {
        public class OpenDialog { public object Source; public Func<string> Describe; public Func<string, bool> Answer; public Action Cancel; }
        public static Xamarin.Forms.Application Application { get; internal set; }
        public static Android.App.Activity Activity { get; set; }
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "android-device");
        public static string AppFolder { get; set; }
        public static string AssetsFolder => Path.Combine(AppFolder ?? Folder, "Assets");
        public static string PackageName { get; set; } = "com.device.app";
        public static bool Online { get; set; } = true;
        public static bool InBackground { get; set; }
        public static bool Finished { get; set; }
        public static event Action<Xamarin.Forms.Application> Loaded;
        public static Func<string> ScanCode { get; set; }
        /// <summary>The app asks a text box for the focus (true) or gives it up (false).</summary>
        public static Action<VisualElement, bool> FocusRequested { get; set; }
        public static List<string> OpenedUris { get; } = new List<string>();
        public static List<Android.Content.Intent> StartedIntents { get; } = new List<Android.Content.Intent>();
        public static List<string> Toasts { get; } = new List<string>();
        public static List<string> Sounds { get; } = new List<string>();
        public static string MacAddress { get; set; } = "02:00:00:00:00:00";
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static List<OpenDialog> Dialogs { get; } = new List<OpenDialog>();
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        public static void Open(object source, Func<string> describe, Func<string, bool> answer, Action cancel = null) => Dialogs.Add(new OpenDialog { Source = source, Describe = describe, Answer = answer, Cancel = cancel });
        /// <summary>Starts an activity as Android does: OnCreate, OnPostCreate, OnStart, OnResume.</summary>
        public static void Launch(Android.App.Activity activity, Android.OS.Bundle state = null)
        {
            Dialogs.Clear(); Toasts.Clear(); Errors.Clear(); Sounds.Clear(); OpenedUris.Clear(); StartedIntents.Clear();
            InBackground = Finished = false;
            if (!OnMainThread) { operations = 0; while (queue.TryTake(out _)) { } }
            Activity = activity;
            RunOnMain(() => activity.Create(state));
        }
        /// <summary>Delivers the result of the pending StartActivityForResult (e.g. a barcode scan).</summary>
        public static bool DeliverResult(Android.App.Result result, Android.Content.Intent data)
        {
            var a = Activity; if (a == null || a.PendingRequestCode < 0) return false;
            var code = a.PendingRequestCode; a.PendingRequestCode = -1;
            a.DeliverResult(code, result, data); return true;
        }
        public static void Close(object source) => Dialogs.RemoveAll(d => d.Source == source);
        internal static void Toast(string text) => Toasts.Add(text);
        internal static void RaiseLoaded(Xamarin.Forms.Application app) { Application = app; Loaded?.Invoke(app); }
        internal static void OnBackPressedDefault(Android.App.Activity a) => a.MoveTaskToBack(true);

        // Main thread: a queue the device pumps, with a SynchronizationContext that counts running async void operations.
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int operations;
        public static SynchronizationContext MainContext { get; } = new MainThreadContext();
        public static bool OnMainThread => SynchronizationContext.Current == MainContext;
        public static void Post(Action a) => queue.Add(a);
        public static bool Busy => operations > 0;

        /// <summary>Runs <paramref name="work"/> on the device's main thread, then runs what it queued until the app is idle or waits for the user.</summary>
        public static void RunOnMain(Action work)
        {
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(MainContext);
            try
            {
                Execute(work);
                var end = DateTime.UtcNow + Timeout;
                int quiet = 0;
                // Unlike Android's main looper, which runs for the life of the app, this pump
                // returns: after four empty 25 ms polls (about 100 ms) once no async void
                // operation is running or a dialog or activity result is awaited, or else when
                // Timeout (20 s by default) runs out.
                while (DateTime.UtcNow < end)
                {
                    if (queue.TryTake(out var a, 25)) { Execute(a); quiet = 0; continue; }
                    if (WaitsForUser || operations <= 0) { if (++quiet >= 4) break; } else quiet = 0;
                }
                Refresh?.Invoke();
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }
        static bool WaitsForUser => Dialogs.Count > 0 || (Activity?.PendingRequestCode ?? -1) >= 0;
        static void Execute(Action a)
        {
            var outer = running == DateTime.MinValue;
            if (outer) running = DateTime.UtcNow;
            try { a(); Refresh?.Invoke(); }
            catch (Exception e) { Errors.Add(e); Console.Error.WriteLine("[device] " + e); }
            finally { if (outer) running = DateTime.MinValue; }
        }

        // When the main thread blocks on a task (Task.Result, Wait) whose continuation was posted to
        // the main queue, a watchdog runs the queue, so the app goes on instead of hanging.
        static DateTime running = DateTime.MinValue;
        /// <summary>
        /// Every 100 ms this timer checks whether one piece of main-thread work has run for 300 ms
        /// or more and, if so, drains the queue on the timer's thread, where on Android blocking
        /// the main thread on such a task would deadlock.
        /// </summary>
        static readonly Timer watchdog = new Timer(_ =>
        {
            var since = running;
            if (since == DateTime.MinValue || DateTime.UtcNow - since < TimeSpan.FromMilliseconds(300)) return;
            SynchronizationContext.SetSynchronizationContext(MainContext);
            while (queue.TryTake(out var a))
                try { a(); } catch (Exception e) { Errors.Add(e); Console.Error.WriteLine("[device] " + e); }
        }, null, 100, 100);
        internal static Action Refresh;

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                // Called on the main context, the callback runs at once; from another thread it is
                // queued and the caller blocks until the pump or the watchdog has run it.
                if (Current == this) { d(state); return; }
                using var done = new ManualResetEventSlim();
                queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;
        }

        // Resources of the app: ids from its generated Resource class, strings from Resources/values/*.xml.
        static IEnumerable<FieldInfo> ResourceFields(string kind) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && a != typeof(DeviceHost).Assembly).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .Where(t => t.Name == "Resource" && !t.IsNested)
            .Select(t => t.GetNestedType(kind == null ? null : char.ToUpper(kind[0]) + kind.Substring(1))).Where(t => t != null)
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.FieldType == typeof(int));
        public static int ResourceId(string kind, string name) => (int?)ResourceFields(kind).FirstOrDefault(f => f.Name == name)?.GetValue(null) ?? 0;
        public static string ResourceName(int id, string kind = null)
        {
            foreach (var k in kind != null ? new[] { kind } : new[] { "layout", "id", "string", "drawable" })
            {
                var f = ResourceFields(k).FirstOrDefault(x => (int)x.GetValue(null) == id);
                if (f != null) return f.Name;
            }
            return null;
        }
        public static string StringResource(string name)
        {
            var dir = Path.Combine(AppFolder ?? "", "Resources", "values");
            if (!Directory.Exists(dir)) return name;
            return Directory.GetFiles(dir, "*.xml").SelectMany(f => XElement.Load(f).Elements("string"))
                .FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value ?? name;
        }
    }
}
