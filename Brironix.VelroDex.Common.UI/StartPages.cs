/*
 * LogonScreen checks that a server address and user name are present, then tests the connection.
 * It then signs in through the session, or offers an offline sign-in when the server cannot be
 * reached. After a sign-in it loads the app's settings and lets the application open the first
 * page. ConnectionSetup stores the address and timeout through the session's ChangeUrl, which also
 * tests them. The other pages build simple layouts: version information, a barcode lookup with a
 * cancel button, and a preferences frame around an app-supplied view.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>Sign-in: user and password against the security service, then the app's settings and its first page.</summary>
    public class LogonScreen : VelroDexContentPageWithStatusBar
    {
        readonly BaseEntry user = new BaseEntry { StyleId = "userName", Placeholder = "User name" };
        readonly BaseEntry password = new BaseEntry { StyleId = "password", Placeholder = "Password", IsPassword = true };
        readonly VelroDexButton signIn = new VelroDexButton { StyleId = "signInButton", Text = "Sign In" };

        public LogonScreen()
        {
            var app = VelroDexApplication.Instance;
            Title = "Sign In";
            // Prefilled with the user who last signed in.
            user.Text = app.Username;
            signIn.Clicked += OnSignIn;
            // Finishing the password entry runs the same handler as the button.
            password.Completed += OnSignIn;
            Content = new StackLayout { Padding = 20, Children = { new Label { Text = app.ApplicationName, FontSize = 22 }, user, password, signIn } };
        }

        async void OnSignIn(object sender, EventArgs e)
        {
            var app = VelroDexApplication.Instance;
            // Both checks run before the busy state, so their alerts are not covered by the
            // overlay.
            if (string.IsNullOrWhiteSpace(app.WebServiceUrl)) { await Alert.DisplayCustomAlert("Sign In", "Set the server address in Connection Setup first.", "OK"); return; }
            if (string.IsNullOrWhiteSpace(user.Text)) { await Alert.DisplayCustomAlert("Sign In", "Please enter your user name.", "OK"); return; }
            await SetProcessingAsync(true);
            try
            {
                var session = app.GetSession();
                // With no internet access or a failed test, the offline path runs. Busy is cleared
                // first because WorkOffline shows prompts.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet || !await session.TestWebServiceConnection(app.WebServiceUrl, app.Wstimeout))
                {
                    await SetProcessingAsync(false);
                    await WorkOffline(session);
                    return;
                }
                // The user name is trimmed and a null password sent as empty; exceptions from
                // Login reach the catch below.
                if (!await session.Login(user.Text.Trim(), password.Text ?? ""))
                {
                    await SetProcessingAsync(false);
                    // IncorrectWebTrackVersion gets its own message; every other refusal reads as
                    // wrong credentials.
                    await Alert.DisplayCustomAlert("Sign In", session.LastLogonResult == LogonResult.IncorrectWebTrackVersion
                        ? $"The server version is older than {app.GetRequiredWebTrackVersion()}." : "The user name or password is not correct.", "OK");
                    return;
                }
                // A rejected validation signs off without a message of its own.
                if (!await session.AfterLoginValidation()) { session.Logoff(); await SetProcessingAsync(false); return; }
                // Not awaited; the audit runs alongside the rest of the sign-in.
                session.SignInAudit();
                // LoadAppSettings runs on a thread-pool thread so the UI stays responsive.
                await Task.Run(app.LoadAppSettings);
                // Cleared before navigating, so the screen shows no password if it is shown again.
                password.Text = "";
                await app.InvokePageAfterSignIn(this);
            }
            catch (Exception ex)
            {
                await SetProcessingAsync(false);
                await Alert.DisplayExceptionMessage("Sign In", ex, "OK");
            }
            // Covers the success path; the early returns and the catch clear busy themselves, and
            // a second false is harmless.
            await SetProcessingAsync(false);
        }

        /// <summary>Without the server: offers the local services to the user who last signed in here, with that password.</summary>
        async Task WorkOffline(ISession session)
        {
            var app = VelroDexApplication.Instance;
            // Returns quietly when the app forbids offline work or the user answers No.
            if (!app.AllowWorkOffline || !await Alert.DisplayAlertPrompt("Sign In", "The server could not be reached. Do you want to work offline?", "Yes", "No")) return;
            // Only the user who last signed in may work offline; the name comparison ignores case.
            if (string.Equals(user.Text.Trim(), app.Username, StringComparison.OrdinalIgnoreCase)) session.LoginOffline(password.Text ?? "");
            // Both values are checked because LastLogonResult may still hold a result from an
            // earlier attempt.
            if (session.LastLogonResult != LogonResult.LogonWorkOffline || !app.AuthorizedOffline) { await Alert.DisplayCustomAlert("Sign In", "The user name or password is not correct.", "OK"); return; }
            password.Text = "";
            await app.InvokePageAfterSignIn(this);
        }
    }

    /// <summary>The server address and timeout; saving tests the address.</summary>
    public class ConnectionSetup : VelroDexContentPageWithStatusBar
    {
        readonly BaseEntry url = new BaseEntry { StyleId = "url", Placeholder = "Web service URL", Keyboard = Keyboard.Url };
        readonly BaseEntry timeout = new BaseEntry { StyleId = "timeout", Placeholder = "Timeout (seconds)", Keyboard = Keyboard.Numeric };
        readonly VelroDexButton save = new VelroDexButton { StyleId = "saveButton", Text = "Save" };

        public ConnectionSetup()
        {
            var app = VelroDexApplication.Instance;
            Title = "Connection Setup";
            url.Text = app.WebServiceUrl;
            timeout.Text = app.Wstimeout.ToString();
            save.Clicked += OnSave;
            Content = new StackLayout { Padding = 20, Children = { new Label { Text = "Server" }, url, new Label { Text = "Timeout" }, timeout, save } };
        }

        async void OnSave(object sender, EventArgs e)
        {
            var app = VelroDexApplication.Instance;
            // Needs a positive whole number; "0" or "abc" are refused before anything is saved.
            if (!int.TryParse(timeout.Text, out var seconds) || seconds <= 0) { await Alert.DisplayCustomAlert(Title, "Please enter a timeout in seconds.", "OK"); return; }
            await SetProcessingAsync(true);
            // A blank address becomes null, fails the test and is still stored.
            var ok = await app.GetSession().ChangeUrl(url.Text?.Trim(), seconds);
            await SetProcessingAsync(false);
            await Alert.DisplayCustomAlert(Title, ok ? "The connection was saved." : "The server could not be reached; the address was saved.", "OK");
            // The page stays open on failure so the address can be corrected.
            if (ok) await PopOnNavigation();
        }
    }

    public class AboutVelroDex : VelroDexContentPageWithStatusBar
    {
        public AboutVelroDex()
        {
            var app = VelroDexApplication.Instance;
            Title = "About";
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { StyleId = "appName", Text = app.ApplicationName }, new Label { StyleId = "version", Text = "Version " + AssemblyHelper.GetFileVersion(app.GetType().Assembly) } }
            };
        }
    }

    /// <summary>A page that looks a document up from a typed or scanned code.</summary>
    public class LookupPage : VelroDexContentPageWithStatusBar
    {
        readonly VelroDexButton button = new VelroDexButton { StyleId = "cancelButton", Text = "Cancel", Kind = VelroDexButton.ButtonKind.Secondary };
        public event EventHandler ButtonClicked;
        public BarcodeScanningInput BarcodeScannerControl { get; } = new BarcodeScanningInput { StyleId = "barcodeScanner" };
        /// <summary>
        /// Reads and writes the scanner control's own keyboard setting.
        /// </summary>
        public Keyboard BarcodeKeyboard { get => BarcodeScannerControl.Keyboard; set => BarcodeScannerControl.Keyboard = value; }
        public LookupPage()
        {
            // Raised again with the page as sender.
            button.Clicked += (s, e) => ButtonClicked?.Invoke(this, e);
            Content = new StackLayout { Padding = 20, Children = { BarcodeScannerControl, button } };
        }
    }

    /// <summary>Preferences page: the app's own preferences above Save and Cancel.</summary>
    [ContentProperty(nameof(CustomPreference))]
    public class PreferencesBase : VelroDexContentPageWithStatusBar
    {
        readonly ContentView custom = new ContentView();
        protected readonly VelroDexLabel physicalKeyboardLabel = new VelroDexLabel { Text = "Physical keyboard", VerticalOptions = LayoutOptions.Center };
        protected readonly SwitchCustom checkKeyboard = new SwitchCustom { StyleId = "checkKeyboard" };
        protected readonly VelroDexButton btnOk = new VelroDexButton { StyleId = "saveButton", Text = "Save" };
        protected readonly VelroDexButton btnCancel = new VelroDexButton { StyleId = "cancelButton", Text = "Cancel", Kind = VelroDexButton.ButtonKind.Secondary };
        public event EventHandler Saved;
        public event EventHandler Cancelled;
        /// <summary>
        /// The ContentProperty attribute routes XAML content of a derived page here instead of
        /// replacing the page's layout.
        /// </summary>
        public View CustomPreference { get => custom.Content; set => custom.Content = value; }
        public PreferencesBase()
        {
            Title = "Preferences";
            var app = VelroDexApplication.Instance;
            checkKeyboard.IsToggled = app.PhysicalKeyboard;
            // The keyboard choice is written before Saved is raised, so listeners see the new
            // value; the pop then disposes the page.
            btnOk.Clicked += async (s, e) => { app.PhysicalKeyboard = checkKeyboard.IsToggled; Saved?.Invoke(this, e); await PopOnNavigation(); };
            btnCancel.Clicked += async (s, e) => { Cancelled?.Invoke(this, e); await PopOnNavigation(); };
            var names = new NameScope();
            // Registering the buttons under their field names lets XAML in derived pages refer to
            // them by those names.
            NameScope.SetNameScope(this, names);
            ((INameScope)names).RegisterName(nameof(btnOk), btnOk);
            ((INameScope)names).RegisterName(nameof(btnCancel), btnCancel);
            Content = new StackLayout { Children = { new StackLayout { Orientation = StackOrientation.Horizontal, Children = { physicalKeyboardLabel, checkKeyboard } }, custom,
                new StackLayout { Orientation = StackOrientation.Horizontal, Children = { btnOk, btnCancel } } } };
        }
    }

    public static class AssemblyHelper
    {
        /// <summary>
        /// Prefers the file version attribute, then the assembly version; the result is null when
        /// neither is available.
        /// </summary>
        public static string GetFileVersion(Assembly assembly) => assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ?? assembly.GetName().Version?.ToString();
    }

    public static class GenericFunctions
    {
        public static Element FindAncestor(Element element, Type type)
        {
            // The search starts at the parent, so the element itself never matches; the result is
            // null when no ancestor has the type.
            for (var e = element?.Parent; e != null; e = e.Parent) if (type.IsInstanceOfType(e)) return e;
            return null;
        }

        /// <summary>The icon-font glyph a toast of this type shows before its text (info, warning, error, success).</summary>
        public static string CreateFATag(ToastType toastType) => toastType switch
        {
            ToastType.Info => "\uf05a", ToastType.Warning => "\uf071", ToastType.Error => "\uf057", ToastType.Success => "\uf058", _ => "\uf0a1"
        };
    }
}
