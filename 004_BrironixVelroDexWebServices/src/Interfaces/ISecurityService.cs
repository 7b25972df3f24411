namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This Interface exposes methods related to security operations. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface ISecurityService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to log in.
        /// </summary>
        /// <param name="clientID">User name that will try to log in.</param>
        /// <param name="userName">User token.</param>
        /// <param name="password">The user system token.</param>
        /// <returns>
        /// A Service response with the result of the action.
        /// </returns>
        Task<List<string>> GetAuthenticateValues(string clientID, string userName, string password);

        /// <summary>
        /// Asynchronous method to get the WebTrack version.
        /// </summary>
        /// <returns>A string that represents the version of WebTrack.</returns>
        Task<string> GetWebTrackVersion();

        /// <summary>
        /// Asynchronous method to save the login user information.
        /// </summary>
        /// <param name="userId">User identificator.</param>
        /// <param name="clientId">User name that will try to log in.</param>
        /// <param name="iPAddress">IP Address that the user is trying to log in.</param>
        /// <param name="deviceName">Device name that the user is trying to log in.</param>
        /// <returns>LoginId from an table record, that is not important to retrieve.</returns>
        Task<string> EmployeeSignInAudit(int userId, string clientId, string iPAddress, string deviceName);

        /// <summary>
        /// Asynchronous method to save the logoff information.
        /// </summary>
        /// <param name="logInID">LogIn Id that user receive from employee audit.</param>
        /// <returns> A number to indicate if employee logout audit has been created.</returns>
        Task<int> EmployeeSignOutAudit(string logInID);
    }
}
