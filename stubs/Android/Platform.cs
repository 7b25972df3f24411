// Stand-in for Xamarin.Forms.Platform.Android's Forms, FormsApplicationActivity and Platform: Xamarin.Forms set up on a device with no screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }
        static readonly object subscriber = new object();

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (DeviceHost.Activity == null) DeviceHost.Activity = activity as Activity;
            if (IsInitialized) return;
            AppAssemblies = new HashSet<string> { activity.GetType().Assembly.GetName().Name };
            LoadReferences(activity.GetType().Assembly, AppAssemblies);
            Device.PlatformServices = new Platform.Android.DevicePlatformServices();
            Device.Info = new Platform.Android.DeviceInfoImpl();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.PropertiesDeserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute), typeof(ExportImageSourceHandlerAttribute) });
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => DeviceHost.Open(a,
                () => $"{a.Title}\n  {a.Message}\n " + string.Concat(new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => $" [{b}]")),
                t => { bool? r = Same(t, a.Accept) ? true : Same(t, a.Cancel) ? false : (bool?)null; if (r == null) return false; DeviceHost.Close(a); a.SetResult(r.Value); return true; },
                () => { if (a.Cancel == null) return; DeviceHost.Close(a); a.SetResult(false); }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => DeviceHost.Open(a,
                () => a.Title + string.Concat(a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).Select(b => $"\n  [{b}]")),
                t => { var c = a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).FirstOrDefault(b => Same(t, b)); if (c == null) return false; DeviceHost.Close(a); a.SetResult(c); return true; },
                () => { DeviceHost.Close(a); a.SetResult(a.Cancel); }));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) => DeviceHost.Open(a,
                () => $"{a.Title}\n  {a.Message}\n  input: {a.InitialValue ?? a.Placeholder} [{a.Accept}] [{a.Cancel}]",
                t => { DeviceHost.Close(a); a.SetResult(Same(t, a.Cancel) ? null : t); return true; },
                () => { DeviceHost.Close(a); a.SetResult(null); }));
            IsInitialized = true;
        }
        static bool Same(string a, string b) => b != null && string.Equals(a?.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        /// <summary>The launched activity's assembly and those it references: listed last, so the app's own renderers win over another app's loaded beside it.</summary>
        internal static HashSet<string> AppAssemblies;
        static void LoadReferences(Assembly a, HashSet<string> seen)
        {
            foreach (var r in a.GetReferencedAssemblies())
            {
                if (!seen.Add(r.Name) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard") continue;
                try { LoadReferences(Assembly.Load(r), seen); } catch (IOException) { }
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : Activity
    {
        Application application;
        internal readonly ViewGroup PlatformRoot;
        public FormsApplicationActivity() { PlatformRoot = new FormsViewGroup(this); }
        protected void LoadApplication(Application app)
        {
            application = app ?? throw new ArgumentNullException(nameof(app));
            Application.SetCurrentApplication(app);
            SetContentView(PlatformRoot);
            DeviceHost.RaiseLoaded(app);
            Platform.Attach(this, app);
        }
        protected override void OnStart() { base.OnStart(); application?.SendStart(); }
        protected override void OnResume() { base.OnResume(); application?.SendResume(); }
        protected override void OnStop() { base.OnStop(); application?.SendSleep(); }
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() ?? false) return;
            base.OnBackPressed();
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == 16908332 && application?.MainPage is MasterDetailPage md) { md.IsPresented = !md.IsPresented; return true; }
            return base.OnOptionsItemSelected(item);
        }
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        static FormsApplicationActivity activity;
        static List<Page> shown = new List<Page>();

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
        /// <summary>
        /// Xamarin.Forms falls back to a DefaultRenderer when no renderer is registered for the
        /// element. This stub returns null instead, so callers must handle a missing renderer.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            // As Xamarin.Forms does: the renderer registered for the element's type and its effective visual (Material or default).
            var r = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            if (r == null) return null;
            r.SetElement(element);
            return r;
        }
        [Obsolete] public static IVisualElementRenderer CreateRenderer(VisualElement element) => CreateRendererWithContext(element, Forms.Context);

        internal static void Attach(FormsApplicationActivity a, Application app)
        {
            activity = a;
            shown = new List<Page>();
            DeviceHost.Refresh = Refresh;
            Refresh();
        }

        /// <summary>The pages on screen, outermost first: the top modal page or the main page, then the page each container shows.</summary>
        public static List<Page> VisiblePages()
        {
            var list = new List<Page>();
            var app = DeviceHost.Application;
            var page = app?.MainPage;
            if (page == null) return list;
            var modal = page.Navigation.ModalStack.LastOrDefault();
            for (var p = modal ?? page; p != null;)
            {
                list.Add(p);
                switch (p)
                {
                    case MasterDetailPage md: if (md.IsPresented && md.Master != null) list.Add(md.Master); p = md.Detail; break;
                    case FlyoutPage fp: if (fp.IsPresented && fp.Flyout != null) list.Add(fp.Flyout); p = fp.Detail; break;
                    case NavigationPage np: p = np.CurrentPage; break;
                    case TabbedPage tp: p = tp.CurrentPage; break;
                    case CarouselPage cp: p = cp.CurrentPage; break;
                    default: p = null; break;
                }
            }
            return list;
        }

        static bool refreshing;
        internal static void Refresh()
        {
            if (activity == null || refreshing) return;
            refreshing = true;
            try
            {
                var now = VisiblePages();
                foreach (var p in now)
                {
                    if (GetRenderer(p) == null) CreateRendererWithContext(p, activity);
                    Enable(p);
                }
                var root = now.FirstOrDefault();
                var view = root != null ? GetRenderer(root)?.View : null;
                if (view != null && activity.PlatformRoot.GetChildAt(0) != view) { activity.PlatformRoot.RemoveAllViews(); activity.PlatformRoot.AddView(view); }
                foreach (var p in shown.Except(now).Reverse().ToList()) p.SendDisappearing();
                foreach (var p in now.Except(shown).ToList()) p.SendAppearing();
                shown = now;
            }
            finally { refreshing = false; }
        }
        static void Enable(Element e)
        {
            if (e is VisualElement v && isPlatformEnabled != null && !(bool)isPlatformEnabled.GetValue(v)) isPlatformEnabled.SetValue(v, true);
            if (e is InputView box) { box.FocusChangeRequested -= OnFocusRequested; box.FocusChangeRequested += OnFocusRequested; }
            if (e is ListView lv) ShowRows(lv);
            foreach (var c in ((IElementController)e).LogicalChildren) if (!(c is Page)) Enable(c);
        }
        // The list's adapter has each row drawn by the renderer registered for its cell (the row holds the cell's view and a separator), as on a phone.
        static void ShowRows(ListView lv)
        {
            var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            var cells = lv.IsGroupingEnabled ? Enumerable.Range(0, ((System.Collections.IList)items).Count).SelectMany(g => items.GetGroup(g).Cast<Cell>()) : items.Cast<Cell>();
            foreach (var cell in cells.Select(c => RowCell(lv, c)).ToList())
                if (CellRenderer.GetRenderer(cell) == null && Registrar.Registered.GetHandlerForObject<CellRenderer>(cell) is CellRenderer r)
                {
                    var row = new global::Android.Widget.LinearLayout(activity);
                    row.AddView(r.GetCell(cell, null, row, activity));
                    row.AddView(new AView(activity));
                }
        }
        // A recycling list (RecycleElement) makes a new cell each time its items are read; a phone's row keeps its cell while it shows the same item.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ListView, Dictionary<object, Cell>> rowCells = new System.Runtime.CompilerServices.ConditionalWeakTable<ListView, Dictionary<object, Cell>>();
        public static Cell RowCell(ListView lv, Cell cell)
        {
            if (lv.CachingStrategy != ListViewCachingStrategy.RecycleElement || cell?.BindingContext == null) return cell;
            var kept = rowCells.GetValue(lv, _ => new Dictionary<object, Cell>(ReferenceEqualityComparer.Instance));
            return kept.TryGetValue(cell.BindingContext, out var k) && k.BindingContext == cell.BindingContext ? k : kept[cell.BindingContext] = cell;
        }
        // A text box takes the focus the app asks for, as its EditText does in touch mode.
        static void OnFocusRequested(object sender, VisualElement.FocusRequestArgs a) { a.Result = true; DeviceHost.FocusRequested?.Invoke((VisualElement)sender, a.Focus); }
    }

    public static class VisualElementExtensions { public static IVisualElementRenderer GetRenderer(this VisualElement self) => Platform.GetRenderer(self); }
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => self.IsDefault ? global::Android.Graphics.Color.Transparent
            : global::Android.Graphics.Color.Argb((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
        public static Color ToColor(this global::Android.Graphics.Color c) => Color.FromRgba(c.R, c.G, c.B, c.A);
    }
    public static class KeyboardExtensions
    {
        /// <summary>
        /// Only the Numeric, Telephone and Email keyboards get their own input type here. Url, Chat
        /// and any other keyboard fall to plain ClassText, unlike Xamarin.Forms, which gives them
        /// their own variations.
        /// </summary>
        public static InputTypes ToInputType(this Keyboard self) =>
            self == Keyboard.Numeric ? InputTypes.ClassNumber | InputTypes.NumberFlagDecimal : self == Keyboard.Telephone ? InputTypes.ClassPhone
            : self == Keyboard.Email ? InputTypes.ClassText | InputTypes.TextVariationEmailAddress : InputTypes.ClassText;
    }
    public static class TextViewExtensions { public static void SetMaxLines(this global::Android.Widget.TextView textView, Label label) => textView.SetMaxLines(label.MaxLines); }
    public static class LocalizedDigitsKeyListener
    {
        /// <summary>
        /// Xamarin.Forms' listener accepts the current locale's decimal and sign characters. This
        /// stub takes Android's DigitsKeyListener with the sign and decimal flags only, ignoring
        /// the locale.
        /// </summary>
        public static global::Android.Text.Method.NumberKeyListener Create(InputTypes inputTypes) =>
            global::Android.Text.Method.DigitsKeyListener.GetInstance((inputTypes & InputTypes.NumberFlagSigned) != 0, (inputTypes & InputTypes.NumberFlagDecimal) != 0);
    }

    class DevicePlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !DeviceHost.OnMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is fixed at Light rather than following the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => DeviceHost.Post(action);
        public Ticker CreateTicker() => new DeviceTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).OrderBy(a => Forms.AppAssemblies?.Contains(a.GetName().Name) == true ? 1 : 0).ToArray();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        /// <summary>
        /// The target type and useOldSizes are ignored. Each named size maps to one fixed value,
        /// and any other size gives 14.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12,
            NamedSize.Header => 14, NamedSize.Subtitle => 16, NamedSize.Title => 24, _ => 14
        };
        /// <summary>
        /// Every name gives Color.Default, where Android looks the name up among its color
        /// resources.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { using var c = new System.Net.Http.HttpClient(); return new MemoryStream(await c.GetByteArrayAsync(uri, cancellationToken)); }
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();
        /// <summary>
        /// No activity is started. The URI is only recorded on DeviceHost.OpenedUris.
        /// </summary>
        public void OpenUriAction(Uri uri) => DeviceHost.OpenedUris.Add(uri.ToString());
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => DeviceHost.Post(() => { if (!callback()) t.Dispose(); else t.Change(interval, Timeout.InfiniteTimeSpan); }), null, interval, Timeout.InfiniteTimeSpan);
        }
        /// <summary>
        /// The activity is not finished. A flag on DeviceHost is set instead.
        /// </summary>
        public void QuitApplication() => DeviceHost.Finished = true;
        /// <summary>
        /// No native view is measured. The size is 100 by 40, cut down to the constraints, so a
        /// width constraint of 60 gives 60 by 40.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(40, heightConstraint)));
    }
    class DeviceTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => DeviceHost.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }
    class IsolatedStorage : IIsolatedStorageFile
    {
        static string P(string path) => Path.Combine(DeviceHost.Folder, "isolated", path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(P(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { Directory.CreateDirectory(Path.GetDirectoryName(P(path))); return Task.FromResult((Stream)new FileStream(P(path), mode, access, share)); }
    }
    class DeviceInfoImpl : DeviceInfo
    {
        /// <summary>
        /// The screen is fixed rather than read from the display. A 720 by 1280 pixel screen at a
        /// factor of 1.5 scales to 480 by 853.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(480, 853);
        public override double ScalingFactor => 1.5;
    }
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            // Each system style key gets an empty Label style, carrying none of the font settings
            // Android's text appearances would give.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey, Device.Styles.CaptionStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }
    class PropertiesDeserializer : IDeserializer
    {
        static string File_ => Path.Combine(DeviceHost.Folder, "PropertyStore.forms");
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(File_)) return Task.FromResult<IDictionary<string, object>>(null);
            try
            {
                using var s = File.OpenRead(File_);
                return Task.FromResult((IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(s));
            }
            catch (SerializationException) { return Task.FromResult<IDictionary<string, object>>(null); }
        }
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(DeviceHost.Folder);
            using var s = File.Create(File_);
            new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(s, new Dictionary<string, object>(properties));
            return Task.CompletedTask;
        }
    }
}
