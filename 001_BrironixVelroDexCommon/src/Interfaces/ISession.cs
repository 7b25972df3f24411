/*
 * Declares the logged-in working session: user ID, token, connection state and WebTrack version.
 * It also covers services typed IConfirmationDataManager, and the login, offline login, logoff and
 * audit calls. Services are passed in through InitializeServices and fetched by type with
 * GetService. Web and local service setup each have their own call.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    /// <summary>
    /// Working session, active when the user logs in
    /// </summary>
    public interface ISession
    {
        event EventHandler ConnectionChanged;

        WebTrackVersion WebTrackVersion { get; }

        int UserID { get; set; }

        string AuthenticationToken { get; set; }

        bool IsConnected { get; set; }

        /// <summary>
        /// GetService adds a class constraint to the IConfirmationDataManager constraint that
        /// InitializeServices also uses, so both work only with that interface.
        /// </summary>
        T GetService<T>()
            where T : class, IConfirmationDataManager;

        void InitializeServices<T>(IEnumerable<T> services)
            where T : IConfirmationDataManager;

        /// <summary>
        /// Clears a session
        /// </summary>
        /// <param name="clearLastLogon">Remove the last logon credentials</param>
        void Logoff(bool clearLastLogon = false, bool signOutAudit = true);

        Task<bool> ChangeUrl(string url, int timeout);

        Task<bool> TestWebServiceConnection(string url, int timeout);

        void InitializeWebServices();

        void InitializeLocalServices();

        [Obsolete("VelroDexDelivery specific, this will be removed in future versions")]
        bool NeedToCallSend { get; set; }

        void FillPassword(IEntryController password);

        void LoginOffline(string password);

        /// <summary>
        /// password defaults to empty and overwriteLastLogon to true, so a one-argument call passes
        /// just the user.
        /// </summary>
        Task<bool> Login(string user, string password = "", bool overwriteLastLogon = true);

        Task<bool> AfterLoginValidation();

        void SignInAudit();

        void SignOutAudit();

        string LoginID { get; set; }

        LogonResult LastLogonResult { get; }
    }
}
