/*
 * SessionBase keeps a locked list of data services whose contents are swapped between sets:
 * InitializeWebServices runs before a sign-in, and InitializeLocalServices runs after a failure or
 * a sign-off. Login authenticates through the security service and checks the server version
 * against the app's minimum. It stores the user name and a hash of the password in the
 * application's properties, and LoginOffline later compares against that hash. Sign-in and
 * sign-out audits pass a login ID to and from the server. SessionExtensions combines sign-out with
 * a return to the logon screen, and LocalDatabaseFactory finds local service classes in the app's
 * assembly by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.WebServices;
using Brironix.VelroDex.WebServices.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>
    /// The working session: the services in use (online or local), the signed-in user and its token.
    /// </summary>
    public abstract class SessionBase : ISession
    {
        /// <summary>
        /// Property keys written by Login and read by LoginOffline; Logoff removes both when
        /// clearLastLogon is set.
        /// </summary>
        const string LAST_LOGON = "lastlogon", LAST_PASSWORD = "lastpassword";
        /// <summary>
        /// Every access holds the list's lock. Order matters, because GetService returns the first
        /// match.
        /// </summary>
        readonly List<IConfirmationDataManager> services = new List<IConfirmationDataManager>();
        bool isConnected;

        public event EventHandler ConnectionChanged;
        public WebTrackVersion WebTrackVersion { get; protected set; }
        public int UserID { get; set; }
        public string AuthenticationToken { get; set; }
        public string LoginID { get; set; }
        public LogonResult LastLogonResult { get; protected set; }
        public bool NeedToCallSend { get; set; }
        public bool IsConnected
        {
            get => isConnected;
            // Raises ConnectionChanged only on an actual change of value.
            set { if (isConnected == value) return; isConnected = value; ConnectionChanged?.Invoke(this, EventArgs.Empty); }
        }
        protected static VelroDexApplication App => VelroDexApplication.Instance;

        public T GetService<T>() where T : class, IConfirmationDataManager
        {
            // Returns the first service in list order that implements T, or null when none does,
            // as after the base Initialize methods.
            lock (services) return services.OfType<T>().FirstOrDefault();
        }
        public void InitializeServices<T>(IEnumerable<T> newServices) where T : IConfirmationDataManager
        {
            // Null entries are skipped. New services are appended, so an existing service of the
            // same type still wins in GetService.
            lock (services) services.AddRange(newServices.Cast<IConfirmationDataManager>().Where(s => s != null));
        }
        public void ReplaceService(IConfirmationDataManager oldService, IConfirmationDataManager newService)
        {
            // When oldService is not in the list, the new one goes to the front, so GetService
            // finds it before any other of its type.
            lock (services) { var i = services.IndexOf(oldService); if (i >= 0) services[i] = newService; else services.Insert(0, newService); }
        }
        /// <summary>
        /// The base versions only empty the list; anything in it afterwards comes from an override
        /// or from InitializeServices.
        /// </summary>
        public virtual void InitializeWebServices() { lock (services) services.Clear(); }
        public virtual void InitializeLocalServices() { lock (services) services.Clear(); }

        public virtual async Task<bool> ChangeUrl(string url, int timeout)
        {
            // The address and timeout are saved before the test, so an unreachable address still
            // becomes the stored one.
            Xamarin.Forms.Application.Current.Properties["wsurl"] = url;
            Xamarin.Forms.Application.Current.Properties["wstimeout"] = timeout;
            await Xamarin.Forms.Application.Current.SavePropertiesAsync();
            var ok = await TestWebServiceConnection(url, timeout);
            // The app's validity flag follows the test result either way.
            App.WSURLIsValid = ok;
            return ok;
        }

        public virtual async Task<bool> TestWebServiceConnection(string url, int timeout)
        {
            // Blank or relative addresses fail without any network call, and any exception from
            // the call counts as a failure.
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url, UriKind.Absolute, out _)) return false;
            // Asks the server's version through the app's own client, so the address must reach the services.
            try { return !string.IsNullOrEmpty(await WebServicesFactory.GetWebServicesInstance<ISecurityService>(url, timeout).GetWebTrackVersion()); }
            catch (Exception) { return false; }
        }

        public virtual async Task<bool> Login(string user, string password = "", bool overwriteLastLogon = true)
        {
            try
            {
                InitializeWebServices();
                var security = GetService<ISecurityService>();
                var values = await security.GetAuthenticateValues(App.ApplicationCode, user, password);
                // Needs at least two values: a positive numeric user ID, then the token. For
                // example, ["42", "abc"] gives UserID 42, while ["0", "abc"] or a single value
                // fails.
                if (values == null || values.Count < 2 || !int.TryParse(values[0], out var userId) || userId <= 0)
                {
                    LastLogonResult = LogonResult.LogonFailed;
                    // Returns to local services so a refused sign-in does not leave the web set in
                    // place.
                    InitializeLocalServices();
                    return false;
                }
                UserID = userId;
                AuthenticationToken = values[1];
                WebTrackVersion = new WebTrackVersion(await security.GetWebTrackVersion());
                // The token is stored before this check. On an older server, Logoff(false, false)
                // clears it again without a sign-out audit and keeps the last logon.
                if (WebTrackVersion < App.GetRequiredWebTrackVersion())
                {
                    LastLogonResult = LogonResult.IncorrectWebTrackVersion;
                    Logoff(false, false);
                    return false;
                }
                App.Username = user;
                // Only the password's hash is kept; the stored pair is what LoginOffline checks
                // against.
                if (overwriteLastLogon)
                {
                    Xamarin.Forms.Application.Current.Properties[LAST_LOGON] = user;
                    Xamarin.Forms.Application.Current.Properties[LAST_PASSWORD] = Hash(password);
                    await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                }
                // Connected is set only after every step has succeeded.
                IsConnected = true;
                LastLogonResult = LogonResult.LogonComplete;
                return true;
            }
            catch (Exception)
            {
                LastLogonResult = LogonResult.LogonError;
                InitializeLocalServices();
                // LogonError is recorded and local services restored before the exception goes on
                // to the caller.
                throw;
            }
        }

        /// <summary>
        /// Uses the platform's ISHA1 service when registered, otherwise the Base64 of SHA-1 over
        /// UTF-8 bytes; null counts as empty. Stored and offered hashes match only when the same
        /// path produced both.
        /// </summary>
        static string Hash(string text) => DependencyService.Get<ISHA1>()?.CreateHash(text ?? "") ?? Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(text ?? "")));

        public virtual void LoginOffline(string password)
        {
            var props = Xamarin.Forms.Application.Current.Properties;
            // Succeeds only when a stored hash exists and equals the hash of the given password.
            // The user name comes from the stored last logon, and UserID and the token are left
            // untouched.
            if (props.TryGetValue(LAST_PASSWORD, out var stored) && (string)stored == Hash(password))
            {
                App.Username = props[LAST_LOGON] as string;
                InitializeLocalServices();
                App.AuthorizedOffline = true;
                LastLogonResult = LogonResult.LogonWorkOffline;
            }
            else LastLogonResult = LogonResult.LogonFailed;
        }

        public virtual void FillPassword(IEntryController password) { }

        /// <summary>
        /// The default accepts every sign-in; LogonScreen signs off when an override returns false.
        /// </summary>
        public virtual Task<bool> AfterLoginValidation() => Task.FromResult(true);

        /// <summary>
        /// Runs as async void, so callers do not wait; on any failure LoginID keeps its previous
        /// value.
        /// </summary>
        public virtual async void SignInAudit()
        {
            try
            {
                // Takes the first IPv4 address of the host name, or null when there is none.
                var ip = (await System.Net.Dns.GetHostAddressesAsync(System.Net.Dns.GetHostName())).FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString();
                LoginID = await GetService<ISecurityService>().EmployeeSignInAudit(UserID, App.ApplicationCode, ip, DeviceInfo.Name);
            }
            catch (Exception) { }
        }

        public virtual void SignOutAudit()
        {
            var security = GetService<ISecurityService>();
            // No audit without a security service or a LoginID from SignInAudit. The wait is
            // bounded by the service timeout and lasts at least one second.
            if (security == null || string.IsNullOrEmpty(LoginID)) return;
            // Waits: the client reads the session's user when the call runs, and Logoff clears it next.
            try { security.EmployeeSignOutAudit(LoginID).Wait(TimeSpan.FromSeconds(Math.Max(App.Wstimeout, 1))); } catch (Exception) { }
        }

        public virtual void Logoff(bool clearLastLogon = false, bool signOutAudit = true)
        {
            // Audits only while connected.
            if (signOutAudit && IsConnected) SignOutAudit();
            // Only the in-memory properties change here; nothing is saved to storage.
            if (clearLastLogon) { Xamarin.Forms.Application.Current.Properties.Remove(LAST_LOGON); Xamarin.Forms.Application.Current.Properties.Remove(LAST_PASSWORD); }
            UserID = 0;
            AuthenticationToken = null;
            LoginID = null;
            App.AuthorizedOffline = false;
            // The session always ends on local services, whatever state it was in.
            InitializeLocalServices();
        }

        /// <summary>
        /// A shallow copy: the clone shares the same services list and event handlers, so service
        /// changes made through one show in the other.
        /// </summary>
        public ISession Clone() => (ISession)MemberwiseClone();
    }

    public static class SessionExtensions
    {
        /// <summary>Signs out on the server; a local logoff also clears the session's state; the logon screen is shown when asked.</summary>
        public static void Logoff(this ISession session, bool doLocalLogoff, bool navigateToLogonScreen)
        {
            // Without a local logoff the server is signed out and the session marked disconnected,
            // but the user, token and services stay.
            if (doLocalLogoff) session.Logoff();
            else { session.SignOutAudit(); session.IsConnected = false; }
            // Acts only when the main page is a NavigationPage rooted in MasterDetailMenuPage and
            // the logon screen is not already the detail.
            if (navigateToLogonScreen && (Xamarin.Forms.Application.Current.MainPage as NavigationPage)?.RootPage is MasterDetailMenuPage m && !(m.Detail is LogonScreen))
                m.PushDetail(new LogonScreen(), false);
        }
    }

    /// <summary>Creates the app's own local implementations of the services asked for.</summary>
    public static class LocalDatabaseFactory
    {
        /// <summary>
        /// Lazy: nothing is created until the sequence is enumerated, and service types with no
        /// implementation are skipped.
        /// </summary>
        public static IEnumerable<IConfirmationDataManager> GetLocalDatabaseInstances(string databaseName, params Type[] serviceTypes)
        {
            // Scans only the assembly of the running Application subclass.
            var types = Xamarin.Forms.Application.Current.GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IConfirmationDataManager).IsAssignableFrom(t)).ToList();
            foreach (var service in serviceTypes)
            {
                // Among implementers, the one with the fewest base classes wins. Depth counts the
                // type and each base: a class deriving from object scores 2 and its subclass 3, so
                // the first is chosen.
                var type = types.Where(service.IsAssignableFrom).OrderBy(t => Depth(t)).FirstOrDefault();
                if (type == null) continue;
                // Passes databaseName when the type has a string constructor; otherwise it needs a
                // parameterless one.
                yield return (IConfirmationDataManager)(type.GetConstructor(new[] { typeof(string) }) != null ? Activator.CreateInstance(type, databaseName) : Activator.CreateInstance(type));
            }
        }
        static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }
    }
}
