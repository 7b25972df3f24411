/*
 * Wraps the Security controller's REST actions as async methods. Each method builds an anonymous
 * object (or none), names the action as a path segment, and awaits the base class's PostAsync or
 * GetAsync without resuming on the caller's context. It hands back only the Response value,
 * dropping the status and any Exception.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.WebServices;
using Brironix.VelroDex.WebServices.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(SecurityServiceClient))]

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// Client for the Security controller: login, server version and the sign-in / sign-out audit.
    /// </summary>
    public class SecurityServiceClient : RestServiceClient, ISecurityService
    {
        /// <summary>
        /// Supplies the controller segment that the inherited request helpers use.
        /// </summary>
        protected override string ControllerName { get { return "Security"; } }

        /// <summary>
        /// Gives { UserID, token } for a good login; a refused login gives null.
        /// </summary>
        public async Task<List<string>> GetAuthenticateValues(string clientID, string userName, string password)
        {
            var response = await PostAsync<List<string>, object>(new { ClientID = clientID, UserName = userName, Password = password }, new[] { "Authenticate" }).ConfigureAwait(false);

            return response.Response;
        }

        public async Task<string> GetWebTrackVersion()
        {
            var response = await GetAsync<string>(new[] { "WebTrackVersion" }).ConfigureAwait(false);

            return response.Response;
        }

        /// <summary>
        /// Returns the string the server gives for the sign-in record; the arguments go out as
        /// UserID, ClientID, IPAddress and DeviceName.
        /// </summary>
        public async Task<string> EmployeeSignInAudit(int userId, string clientId, string iPAddress, string deviceName)
        {
            var response = await PostAsync<string, object>(new { UserID = userId, ClientID = clientId, IPAddress = iPAddress, DeviceName = deviceName }, new[] { "SignInAudit" }).ConfigureAwait(false);

            return response.Response;
        }

        public async Task<int> EmployeeSignOutAudit(string logInID)
        {
            // The login ID goes out as LoginID, and the server's reply is read as an int.
            var response = await PostAsync<int, object>(new { LoginID = logInID }, new[] { "SignOutAudit" }).ConfigureAwait(false);

            return response.Response;
        }
    }
}
