/*
 * Declares the application-wide contract. It has events for task exceptions, connectivity, the
 * soft keyboard, menu and control changes, and settings for the web service, timeouts, user and
 * branch. It also covers the active session and page template hooks. Key press and small-screen
 * members come in from IKeyboardable and IDisplay.
 */
using Brironix.VelroDex.Common.Objects;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IApplication :
        IKeyboardable,
        IDisplay
    {
        event EventHandler<UnobservedTaskExceptionEventArgs> TaskExceptionObserved;

        event EventHandler<ConnectivityChangedEventArgs> NetworkStateChanged;

        event EventHandler SoftkeyboardVisibilityChanged;

        event EventHandler ApplicationMenuChanged;

        event EventHandler<View> VelroDexContentPageControlChanged;

        IPermissionRequestor PermissionRequestor { get; }

        ContentPage WorkingPage { get; }

        string WebServiceUrl { get; set; }

        int Wstimeout { get; set; }

        int LongRunningProcedureTimeout { get; set; }

        int StandardSQLQueryTimeout { get; set; }

        bool AuthorizedOffline { get; set; }

        bool WSURLIsValid { get; set; }

        string Username { get; set; }

        /// <summary>
        /// Branch is write-only; the branch is read back only through BranchID and BranchName.
        /// </summary>
        Branch Branch { set; }

        int BranchID { get; }

        string BranchName { get; }

        bool SupportCutToLength { get; set; }

        ISession GetSession();

        Type AppMainType { get; }

        WebTrackVersion GetRequiredWebTrackVersion();

        string ApplicationCode { get; }

        string LocalDatabaseName { get; }

        string ApplicationName { get; }

        bool AllowWorkOffline { get; }

        int MultiplesImagesPerTime { get; }

        string DateFormat { get; }

        Layout CreateControlTemplateFooter();

        Layout CreateControlTemplateHeader();

        /// <summary>
        /// The constraint limits context types to TemplatePageContextBase and its subclasses.
        /// </summary>
        void UpdateTemplateContext<TTemplateContext>(TTemplateContext context)
            where TTemplateContext : TemplatePageContextBase;

        /// <summary>
        /// The delegate receives a ContentPage, and the returned Task lets callers await the whole
        /// run.
        /// </summary>
        Task RunInApplicationIsBusyContext(Action<ContentPage> appDelegate);

        void UpdateParentVelroDexControls(ContentPage page, View view = null);

        void RefreshApplicationMenu();

        /// <summary>
        /// A compatibility condition is registered as an attribute, and
        /// CheckWebTrackCompatibilityCondition tests a version given as a string.
        /// </summary>
        void RegisterWebTrackCompatCondition(WebTrackVersionCompatAttribute versionAttribute);

        bool CheckWebTrackCompatibilityCondition(string version);
    }
}
