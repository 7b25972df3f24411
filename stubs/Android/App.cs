// Stand-in for Mono.Android's Android.App members the apps call: activities and dialogs that the device shows as text.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { public string Name { get; set; } public bool Exported { get; set; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { public bool DirectBootAware { get; set; } public bool Enabled { get; set; } public bool Exported { get; set; } public string Name { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute { public IntentFilterAttribute(string[] actions) { Actions = actions; } public string[] Actions { get; } public string[] Categories { get; set; } public int Priority { get; set; } }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }

    /// <summary>
    /// Returns the current activity from the host, unlike Android, which gives the application-wide
    /// context.
    /// </summary>
    public class Application : ContextWrapper { public static Context Context => DeviceHost.Activity; }

    public partial class Activity : ContextWrapper
    {
        public Activity() { Window = new Window(this); }
        public Window Window { get; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public View CurrentFocus => Window.CurrentFocus;
        public ScreenOrientation RequestedOrientation { get; set; }
        public Intent Intent { get; set; } = new Intent();
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// Always false here; on Android it reports whether the activity is actually in
        /// multi-window mode.
        /// </summary>
        public bool IsInMultiWindowMode => false;
        internal int PendingRequestCode = -1;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => DeviceHost.OnBackPressedDefault(this);
        public virtual bool DispatchKeyEvent(KeyEvent e) => e.Action == KeyEventActions.Up ? OnKeyUp(e.KeyCode, e) : OnKeyDown(e.KeyCode, e);
        public virtual bool DispatchTouchEvent(MotionEvent ev) => OnTouchEvent(ev);
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back) OnBackPressed(); return false; }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnMultiWindowModeChanged(bool isInMultiWindowMode, Android.Content.Res.Configuration newConfig) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public void SetContentView(View view) => Window.SetContentView(view);
        public void SetContentView(int layoutResId) => Window.SetContentView(LayoutInflater.Inflate(layoutResId, null));
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public void StartActivityForResult(Intent intent, int requestCode) { PendingRequestCode = requestCode; StartActivity(intent); }
        public void StartActivityForResult(Type t, int requestCode) => StartActivityForResult(new Intent(this, t), requestCode);
        public bool MoveTaskToBack(bool nonRoot) { DeviceHost.InBackground = true; return true; }
        public virtual void Finish() { IsFinishing = true; DeviceHost.Finished = true; }
        public void RunOnUiThread(Action a) => Xamarin.Forms.Device.BeginInvokeOnMainThread(a);
        /// <summary>
        /// Both are empty here; on Android a registered view opens a context menu on long press,
        /// and invalidating rebuilds the options menu through OnPrepareOptionsMenu.
        /// </summary>
        public void RegisterForContextMenu(View view) { }
        public void InvalidateOptionsMenu() { }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void Create(Bundle b) { OnCreate(b); OnPostCreate(b); OnStart(); OnResume(); }
        internal void Back() => OnBackPressed();
    }

    public partial class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public View CustomView { get; set; }
        public ActionBarDisplayOptions DisplayOptions { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        /// <summary>
        /// Ignored in this stub; on Android these show or enable the home/up affordance in the
        /// action bar.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool b) { }
        public void SetHomeButtonEnabled(bool b) { }
        public class Tab : Java.Lang.Object { public string Text { get; set; } public void Select() { } }
    }
    [Flags] public enum ActionBarDisplayOptions { ShowCustom = 16, ShowHome = 2, ShowTitle = 8 }

    public class Service : ContextWrapper
    {
        public virtual IBinder OnBind(Intent intent) => null;
        /// <summary>
        /// Returns NotSticky here, whereas Android's default returns Sticky, so the system would
        /// restart a killed service.
        /// </summary>
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.NotSticky;
    }
    [Flags] public enum StartCommandFlags { None = 0 }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        protected readonly Context context;
        public Dialog(Context context) { this.context = context; Window = new Window(context); }
        public Context Context => context;
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler<DialogKeyEventArgs> KeyPress;
        public View CurrentFocus => Window.CurrentFocus;
        internal IDialogInterfaceOnKeyListener KeyListener;
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener l) => KeyListener = l;
        public virtual void Show() { if (IsShowing) return; IsShowing = true; DeviceHost.Open(this, Describe, Answer, () => { if (!RaiseKey(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back))) Cancel(); }); ShowEvent?.Invoke(this, EventArgs.Empty); }
        public virtual void Dismiss() { if (!IsShowing) return; IsShowing = false; DeviceHost.Close(this); DismissEvent?.Invoke(this, EventArgs.Empty); }
        public virtual void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        /// <summary>
        /// Both are ignored: in this stub the back key always cancels unless a key handler consumes
        /// it, while Android does not cancel a dialog that is not cancelable.
        /// </summary>
        public void SetCancelable(bool b) { }
        public void SetCanceledOnTouchOutside(bool b) { }
        public void SetTitle(string t) => Title = t;
        public void SetCustomTitle(View v) => Title = (v as TextView)?.Text ?? Title;
        public string Title { get; set; }
        protected virtual void OnCreate(Bundle b) { }
        public virtual void OnAttachedToWindow() { }
        internal protected virtual string Describe() => Title;
        internal protected virtual bool Answer(string text) { Dismiss(); return true; }
        internal bool RaiseKey(Keycode k, KeyEvent e) { var a = new DialogKeyEventArgs(false, k, e); KeyPress?.Invoke(this, a); return a.Handled || (KeyListener?.OnKey(this, k, e) ?? false); }
    }

    public partial class AlertDialog : Dialog
    {
        internal string Message;
        internal View View;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        public AlertDialog(Context context) : base(context) { }
        public void SetMessage(string m) => Message = m;
        public void SetView(View v) => View = v;
        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[which] = (text, handler);
        public Button GetButton(int which) => (Button)FindViewById(which == -1 ? Android.Resource.Id.Button1 : which == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3);
        public override void Show()
        {
            var panel = new LinearLayout(context);
            panel.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = Message });
            if (View != null) panel.AddView(View);
            foreach (var b in Buttons.Reverse())
            {
                var (text, handler) = b.Value; int which = b.Key;
                var btn = new Button(context) { Id = which == -1 ? Android.Resource.Id.Button1 : which == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3, Text = text };
                btn.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                panel.AddView(btn);
            }
            Window.SetContentView(panel);
            base.Show();
        }
        internal protected override string Describe() => Title + (string.IsNullOrEmpty(Message) ? "" : "\n  " + Message)
            + string.Concat(Window.DecorView.FindAll<EditText>().Select(e => $"\n  input: {e.Text}")) + "\n " + string.Concat(Window.DecorView.FindAll<Button>().Select(b => $" [{b.Text}]"));
        internal protected override bool Answer(string text)
        {
            var buttons = Window.DecorView.FindAll<Button>().ToList();
            var b = buttons.FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
            if (b == null)
            {
                var edit = Window.DecorView.FindAll<EditText>().FirstOrDefault();
                if (edit == null) return false;
                edit.Text = text;
                b = buttons.FirstOrDefault(x => x.Id == Android.Resource.Id.Button1);
                if (b == null) return true;
            }
            b.PerformClick();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog d;
            public Builder(Context context) { d = new AlertDialog(context); }
            /// <summary>
            /// The theme is dropped here, whereas Android applies it to the dialog.
            /// </summary>
            public Builder(Context context, int theme) : this(context) { }
            public Builder SetTitle(string t) { d.Title = t; return this; }
            public Builder SetMessage(string m) { d.Message = m; return this; }
            public Builder SetView(View v) { d.View = v; return this; }
            /// <summary>
            /// Ignored here, unlike Android, which stores the flag for the dialog it builds.
            /// </summary>
            public Builder SetCancelable(bool b) => this;
            public Builder SetPositiveButton(string t, EventHandler<DialogClickEventArgs> h) { d.SetButton(-1, t, h); return this; }
            public Builder SetNegativeButton(string t, EventHandler<DialogClickEventArgs> h) { d.SetButton(-2, t, h); return this; }
            public Builder SetPositiveButton(int t, EventHandler<DialogClickEventArgs> h) => SetPositiveButton(d.context.Resources.GetString(t), h);
            public Builder SetNegativeButton(int t, EventHandler<DialogClickEventArgs> h) => SetNegativeButton(d.context.Resources.GetString(t), h);
            public Builder SetNeutralButton(string t, EventHandler<DialogClickEventArgs> h) { d.SetButton(-3, t, h); return this; }
            /// <summary>
            /// Returns the same dialog every time, whereas Android builds a new AlertDialog on each
            /// Create call.
            /// </summary>
            public AlertDialog Create() => d;
            public AlertDialog Show() { d.Show(); return d; }
        }
    }

    public partial class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            DatePicker = new DatePicker(context); DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            View = DatePicker;
            SetButton(-1, "OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(new DateTime(DatePicker.Year, DatePicker.Month + 1, DatePicker.DayOfMonth))));
            SetButton(-2, "Cancel", null);
        }
        public virtual DatePicker DatePicker { get; }
        public bool CalendarViewShown { get; set; }
        public bool SpinnersShown { get; set; }
        public void UpdateDate(int y, int m, int d) => DatePicker.UpdateDate(y, m, d);
        internal protected override string Describe() => $"Date {DatePicker.Year:0000}-{DatePicker.Month + 1:00}-{DatePicker.DayOfMonth:00} (answer yyyy-MM-dd)";
        internal protected override bool Answer(string text)
        {
            if (DateTime.TryParse(text, out var d)) { DatePicker.UpdateDate(d.Year, d.Month - 1, d.Day); text = "OK"; }
            return base.Answer(text);
        }
        public class DateSetEventArgs : EventArgs { public DateSetEventArgs(DateTime d) { Date = d; } public DateTime Date { get; } }
    }

    public partial class TimePickerDialog : AlertDialog
    {
        int hour, minute;
        /// <summary>
        /// is24HourView is ignored and no TimePicker view is added, whereas Android shows a time
        /// picker in the requested 12- or 24-hour mode.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            hour = hourOfDay; this.minute = minute;
            SetButton(-1, "OK", (s, e) => { callBack?.Invoke(this, new TimeSetEventArgs(hour, this.minute)); });
            SetButton(-2, "Cancel", null);
        }
        public virtual void OnTimeChanged(TimePicker view, int hourOfDay, int minute) { hour = hourOfDay; this.minute = minute; }
        public void UpdateTime(int h, int m) { hour = h; minute = m; }
        internal protected override string Describe() => $"Time {hour:00}:{minute:00} (answer HH:mm)";
        internal protected override bool Answer(string text)
        {
            if (TimeSpan.TryParse(text, out var t)) { hour = t.Hours; minute = t.Minutes; text = "OK"; }
            return base.Answer(text);
        }
        public class TimeSetEventArgs : EventArgs { public TimeSetEventArgs(int h, int m) { HourOfDay = h; Minute = m; } public int HourOfDay { get; } public int Minute { get; } }
    }

    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>
        /// Queues both key events on the main thread and returns at once, whereas Android sends
        /// them synchronously and waits until they are handled.
        /// </summary>
        public void SendKeyDownUpSync(Keycode key) => Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
        {
            DeviceHost.Activity?.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, key));
            DeviceHost.Activity?.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, key));
        });
    }
}

namespace Android.OS { public interface IBinder { } }
