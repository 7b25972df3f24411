/*
 * The shared base application wires platform signals into instance events, keeps per-user settings
 * in the persisted Properties dictionary and drives the move from logon to the app's first page.
 * The constructor fills the resources and builds the page frame, and OnStart creates the database
 * and shows the logon screen. After a login, LoadAppSettings lets the subclass configure itself,
 * pulls advanced options and records custom conditions. CheckWebTrackCompatibilityCondition later
 * reads those conditions before comparing the server version. Subclasses supply the session,
 * database, pages and menus through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>
    /// Base of the VelroDex apps: settings kept in Properties, the session and the side menu.
    /// MainPage is a NavigationPage holding the MasterDetailMenuPage, whose detail starts at the LogonScreen.
    /// </summary>
    public abstract class VelroDexApplication : Xamarin.Forms.Application, IApplication
    {
        public event EventHandler<UnobservedTaskExceptionEventArgs> TaskExceptionObserved;
        public event EventHandler<ConnectivityChangedEventArgs> NetworkStateChanged;
        public event EventHandler SoftkeyboardVisibilityChanged;
        public event EventHandler ApplicationMenuChanged;
        public event EventHandler<View> VelroDexContentPageControlChanged;
        public event EventHandler<KeyPlatformEventArgs> KeyPressed;

        /// <summary>
        /// Static, so the flag is one value for the whole process and can be read before Instance
        /// exists; only the IsSoftkeyboardVisible setter changes it and raises the event.
        /// </summary>
        static bool isSoftkeyboardVisible;
        IDisplay display;
        /// <summary>
        /// Filled by RegisterWebTrackCompatCondition; a check uses the first entry whose Version
        /// matches, so later duplicates of a version have no effect.
        /// </summary>
        readonly List<WebTrackVersionCompatAttribute> compatConditions = new List<WebTrackVersionCompatAttribute>();

        protected VelroDexApplication()
        {
            // Resources are filled before any page is built, so pages and LoginMenu/AboutMenu can
            // look up the colour, style and glyph keys.
            VelroDexResources.AddTo(Resources);
            // This runs inside the base constructor, so the subclass's MobileApplication override
            // runs before the subclass's own constructor body and cannot rely on fields set there.
            Application = MobileApplication;
            // Both handlers subscribe to static events for the life of the process and pass sender
            // and args through unchanged; with no subscribers, the ?. makes them do nothing.
            TaskScheduler.UnobservedTaskException += (s, e) => TaskExceptionObserved?.Invoke(s, e);
            Connectivity.ConnectivityChanged += (s, e) => NetworkStateChanged?.Invoke(s, e);
            // The frame is there before the activity's OnPostCreate looks into the content view (KeyboardActivity).
            MainPage = new NavigationPage(new MasterDetailMenuPage());
        }

        /// <summary>
        /// Null while Current is unset or is not a VelroDexApplication; the static members below
        /// use ?. to cope with that.
        /// </summary>
        public static VelroDexApplication Instance => Current as VelroDexApplication;
        public static VelroDexApplication CurrentApplication => Instance;
        public static MobileApplication Application { get; private set; }
        /// <summary>
        /// Null when no page has been recorded or the working page is not a VelroDexContentPage.
        /// </summary>
        public static VelroDexContentPage CurrentPage => Instance?.WorkingPage as VelroDexContentPage;
        public static bool DisplaySoftInput { get; set; } = true;
        public static bool IsSoftkeyboardVisible
        {
            get => isSoftkeyboardVisible;
            // Setting the same value returns early, so the event fires only on a real change, with
            // Instance as sender.
            set { if (isSoftkeyboardVisible == value) return; isSoftkeyboardVisible = value; Instance?.SoftkeyboardVisibilityChanged?.Invoke(Instance, EventArgs.Empty); }
        }

        /// <summary>The permissions named by [Permission] on the method that the device has not granted.</summary>
        public static async Task<List<string>> GetDeniedPermissions(Type type, string methodName)
            => Instance?.PermissionRequestor is IPermissionRequestor r ? await r.GetPendingPermissions(type, methodName) : new List<string>();

        protected abstract MobileApplication MobileApplication { get; }
        protected virtual bool IsForceSoftInputEnabled => false;
        public virtual bool AllowReconnection => false;
        public abstract string LocalDatabaseName { get; }
        public abstract string ApplicationName { get; }
        public abstract string ApplicationCode { get; }
        public abstract Type AppMainType { get; }
        public abstract ISession GetSession();
        public abstract WebTrackVersion GetRequiredWebTrackVersion();
        public abstract void CreateDatabaseWithTables();
        protected abstract void InitializeAppSettings(IVelroDexSettings settingsService, IUserService userService);
        protected abstract Task<VelroDexContentPage> GetPageAfterSignIn();
        protected abstract Task<VelroDexContentPage> GetPageAfterBranch();
        public abstract List<MasterPageItem> SetOptionsMenu(MasterDetailMenuPage masterDetail);
        public abstract List<MasterPageItem> GetSignedInMenu();
        public abstract List<MasterPageItem> GetSignedOutMenu();

        public List<MasterPageItem> OptionsMenuList { get; set; } = new List<MasterPageItem>();
        public IPermissionRequestor PermissionRequestor => DependencyService.Get<IPermissionRequestor>();
        public ContentPage WorkingPage { get; internal set; }
        public AdvancedOptionsMobile AdvancedOptions { get; set; } = new AdvancedOptionsMobile();
        public string RemoteConfigurationSetting { get; set; }
        public bool PhysicalKeyboard { get; set; }
        public bool IsWaitingForExternalResult { get; set; }
        /// <summary>
        /// False until UseDisplay has supplied a display.
        /// </summary>
        public bool HasSmallScreen => display?.HasSmallScreen ?? false;
        public void UseDisplay(IDisplay display) => this.display = display;

        /// <summary>
        /// Falls back to def when the key is missing or holds another type; for example,
        /// "wstimeout" holding the string "45" makes Wstimeout return 30.
        /// </summary>
        T Get<T>(string key, T def) => Properties.TryGetValue(key, out var v) && v is T t ? t : def;
        /// <summary>
        /// Every setter writes at once and starts SavePropertiesAsync without awaiting it, so the
        /// setter returns before the save has finished.
        /// </summary>
        void Set(string key, object value) { Properties[key] = value; SavePropertiesAsync(); }
        public string WebServiceUrl { get => Get("wsurl", ""); set => Set("wsurl", value); }
        public int Wstimeout { get => Get("wstimeout", 30); set => Set("wstimeout", value); }
        public string Username { get => Get("username", ""); set => Set("username", value); }
        public bool UseZXingApp { get => Get("UseZXingApp", false); set => Set("UseZXingApp", value); }
        public bool SavePhoto { get => Get("SavePhoto", false); set => Set("SavePhoto", value); }
        public bool UseVelrodexCamera { get => Get("UseVelrodexCamera", false); set => Set("UseVelrodexCamera", value); }
        public string PhotoSizeInMP { get => Get("PhotoSizeInMP", "3"); set => Set("PhotoSizeInMP", value); }
        /// <summary>
        /// These values and those below live only in memory, unlike the Properties-backed settings
        /// above, and return to their defaults on each start.
        /// </summary>
        public int LongRunningProcedureTimeout { get; set; } = 120;
        public int StandardSQLQueryTimeout { get; set; } = 30;
        public bool AuthorizedOffline { get; set; }
        public bool WSURLIsValid { get; set; }
        /// <summary>
        /// Set-only: a null branch gives BranchID 0 and BranchName null.
        /// </summary>
        public Branch Branch { set { BranchID = value?.BranchID ?? 0; BranchName = value?.BranchName; } }
        public int BranchID { get; private set; }
        public string BranchName { get; private set; }
        public bool SupportCutToLength { get; set; }
        public virtual bool AllowWorkOffline => true;
        public virtual int MultiplesImagesPerTime => 1;
        public virtual string DateFormat => "dd/MM/yyyy";

        protected override void OnStart()
        {
            // The database must exist before the logon screen is shown, since signing in is the
            // first thing that can use it.
            CreateDatabaseWithTables();
            // Depends on MainPage still being the NavigationPage built in the constructor; if
            // MainPage has been replaced, these casts throw.
            var master = (MasterDetailMenuPage)((NavigationPage)MainPage).RootPage;
            master.PushDetail(new LogonScreen(), false);
        }

        public void SendKeyPressed(object sender, KeyPlatformEventArgs e) => KeyPressed?.Invoke(sender, e);
        public void RefreshApplicationMenu() => ApplicationMenuChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// WorkingPage is stored before the event is raised, so handlers that read CurrentPage
        /// already see the new page.
        /// </summary>
        public void UpdateParentVelroDexControls(ContentPage page, View view = null) { WorkingPage = page; VelroDexContentPageControlChanged?.Invoke(page, view); }
        public Layout CreateControlTemplateFooter() => new StackLayout();
        public Layout CreateControlTemplateHeader() => new StackLayout();
        /// <summary>
        /// Does nothing while no working page is recorded.
        /// </summary>
        public void UpdateTemplateContext<TTemplateContext>(TTemplateContext context) where TTemplateContext : TemplatePageContextBase { if (WorkingPage != null) WorkingPage.BindingContext = context; }
        /// <summary>
        /// WorkingPage is read on the main thread when the delegate runs, not when this method is
        /// called.
        /// </summary>
        public Task RunInApplicationIsBusyContext(Action<ContentPage> appDelegate) => Device.InvokeOnMainThreadAsync(() => appDelegate(WorkingPage));
        public void RegisterWebTrackCompatCondition(WebTrackVersionCompatAttribute versionAttribute) => compatConditions.Add(versionAttribute);
        /// <summary>
        /// The order is a stored custom condition first, then the registered version condition; the
        /// result is true when no condition is registered for the version or the session reports no
        /// server version.
        /// </summary>
        public bool CheckWebTrackCompatibilityCondition(string version)
        {
            // Custom conditions exist only after LoadAppSettings has run, and for their version
            // they override any server-version check.
            if (customConditions.TryGetValue(version, out var held)) return held;
            var server = GetSession()?.WebTrackVersion;
            var condition = compatConditions.FirstOrDefault(c => c.Version == version);
            return condition == null || server == null || server >= new WebTrackVersion(condition.Version);
        }

        /// <summary>Runs after a successful login: the app's settings, then its WebTrack customisations.</summary>
        public async Task LoadAppSettings()
        {
            // The session is dereferenced without a null check, so this must run only once a
            // session exists.
            var session = GetSession();
            InitializeAppSettings(session.GetService<IVelroDexSettingsRest>(), session.GetService<IUserService>());
            var mobileSettings = session.GetService<IMobileSettings>();
            // AdvancedOptions is replaced only when the service exists, allows it and returns a
            // value; otherwise the current options stay.
            if (mobileSettings != null && await mobileSettings.CanGetAdvancedOptions()) AdvancedOptions = await mobileSettings.GetAdvancedOptions() ?? AdvancedOptions;
            // Awaited last, so the custom conditions are filled by the time LoadAppSettings
            // completes.
            await CreateMobileCustomizationsFromWebTrack(new VelroDexMobileCustomConditions());
        }
        readonly Dictionary<string, bool> customConditions = new Dictionary<string, bool>();
        // A custom condition holds (and blocks its feature) when its service does not answer yes, e.g. the user may not add notes.
        protected virtual Task CreateMobileCustomizationsFromWebTrack(VelroDexMobileCustomConditions mobileCustom) => Task.Run(() =>
        {
            // Runs on the thread pool, so each condition's service call is made off the caller's
            // thread.
            foreach (var c in mobileCustom)
            {
                var r = c.Service(GetSession());
                // Anything other than a response with no errors and Response true counts as no.
                var yes = r != null && !r.HasErrors && r.Response;
                // A callback can replace the answer, and the stored value is its negation: a yes
                // with no callback stores false. Running this again overwrites the entries for the
                // same versions.
                customConditions[c.Version] = !(c.Callback?.Invoke(yes) ?? yes);
            }
        });

        /// <summary>Shows the page that follows a sign-in in the menu's detail.</summary>
        public async Task InvokePageAfterSignIn(Page logonScreen)
        {
            var page = await GetPageAfterSignIn();
            // The as-casts mean that a different MainPage skips the push quietly; the menu is
            // still refreshed.
            var master = (MainPage as NavigationPage)?.RootPage as MasterDetailMenuPage;
            if (master != null) await master.PushDetail(page, false);
            RefreshApplicationMenu();
        }

        /// <summary>Creates the page on the main thread.</summary>
        protected Task<VelroDexContentPage> GetPage<TPage>() where TPage : VelroDexContentPage, new() => Device.InvokeOnMainThreadAsync<VelroDexContentPage>(() => new TPage());

        /// <summary>
        /// The base version only calls CreateDatabaseWithTables again, so any clearing of local
        /// data depends on that override.
        /// </summary>
        public virtual void DeleteLocalInfo()
        {
            CreateDatabaseWithTables();
        }

        /// <summary>
        /// The icon strings are the glyph characters stored by VelroDexResources under these keys.
        /// </summary>
        protected List<MasterPageItem> LoginMenu() => new List<MasterPageItem>
        {
            new MasterPageItem { Title = "Connection Setup", IconSource = Resources["mdi-cog"].ToString(), TargetType = typeof(ConnectionSetup) },
            new MasterPageItem { Title = "About", IconSource = Resources["mdi-information"].ToString(), TargetType = typeof(AboutVelroDex) }
        };
        protected List<MasterPageItem> AboutMenu() => new List<MasterPageItem>
        {
            new MasterPageItem { Title = "About", IconSource = Resources["mdi-information"].ToString(), TargetType = typeof(AboutVelroDex) }
        };
    }
}
