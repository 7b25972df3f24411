/*
 * Queries and changes user-related data through the "User" controller, and is registered with the
 * Xamarin.Forms DependencyService. Most methods send the user ID as "id" plus a numeric permission
 * code and return the UserPermission Response unchecked. HasPermission first sends a HEAD and
 * returns null unless it is OK. Only then does it GET a name-to-value dictionary with the same
 * parameters. Notes are added by POST and checked by HEAD, using the user ID followed by "Notes"
 * as segments.
 */
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.UserServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class UserServiceClient : RestServiceClient, IUserService
    {
        protected override string ControllerName { get { return "User"; } }

        /// <summary>
        /// Get special ACCES_PRODUCT_ADJUSTMENTS permissions to control interface elements.
        /// </summary>
        /// <returns>The permisions for the current user like Products/Warehouses visible </returns>
        public async Task<UserPermission> GetAdjustmentsPermissionSet(int userId)
        {
            // A fixed permission code, sent as the string "6100".
            const int PERMISSION = 6100;
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters.Add("id", userId.ToString());
            queryStringParameters.Add("permission", PERMISSION.ToString());

            var mobileUserPermissionResult = await GetAsync<UserPermission>(queryStringParameters, suppressInformation: false);
            return mobileUserPermissionResult.Response;
        }

        /// <summary>
        /// Gets a User's permissions
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="permission"></param>
        /// <returns></returns>
        public async Task<UserPermission> GetUserPermission(int userID, Permission permission)
        {
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters.Add("id", userID.ToString());
            // The enum is cast to int, so the number is sent rather than the member name.
            queryStringParameters.Add("permission", ((int)permission).ToString());

            var mobileUserPermissionResult = await GetAsync<UserPermission>(queryStringParameters, suppressInformation: false);
            return mobileUserPermissionResult.Response;
        }

        /// <summary>
        /// Runs on the thread pool. A non-OK HEAD yields null rather than an empty dictionary or an
        /// exception.
        /// </summary>
        public Task<Dictionary<string, object>> HasPermission(int userId, Permission permission, bool askPermissionName)
        {
            return Task.Run(async () =>
            {
                var queryStringParameters = new Dictionary<string, object>();
                queryStringParameters.Add("id", userId.ToString());
                // Unlike GetUserPermission, this sends the enum member's name, not its numeric
                // value.
                queryStringParameters.Add("permission", permission.ToString());
                queryStringParameters.Add("askPermissionName", askPermissionName.ToString());

                var getPermissionResult = await HeadAsync(queryStringParameters);
                if (getPermissionResult.StatusCode != System.Net.HttpStatusCode.OK)
                    return null;

                // The same dictionary serves both requests, so the HEAD and the GET carry
                // identical parameters.
                var itemsDic = await GetAsync<Dictionary<string, object>>(queryStringParameters, suppressInformation: false);
                return itemsDic.Response;
            });
        }

        public async Task<ServiceResponse<bool>> AddNote(int userID, MobileNote mobileNote)
        {
            // string.Format turns the user ID into the first segment, and "Notes" follows. The
            // whole ServiceResponse<bool> is returned, not just its value.
            return await PostAsync<bool, MobileNote>(mobileNote, new[] { string.Format("{0}", userID), "Notes" });
        }

        public async Task<ServiceResponse<bool>> CanUserAddNotes(int userID)
        {
            // Uses the same segments as AddNote, so the HEAD probes the endpoint the note would be
            // posted to.
            return await HeadAsync(new[] { string.Format("{0}", userID), "Notes" });
        }

        public async Task<UserPermission> GetVariancePermissionSet(int userId)
        {
            // A fixed permission code, sent as "10006". The rest matches
            // GetAdjustmentsPermissionSet.
            const int PERMISSION = 10006;
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters.Add("id", userId.ToString());
            queryStringParameters.Add("permission", PERMISSION.ToString());

            var mobileUserPermissionResult = await GetAsync<UserPermission>(queryStringParameters, suppressInformation: false);
            return mobileUserPermissionResult.Response;
        }

        public async Task<UserPermission> GetStockActualAndAllocalledPermissionSet(int userId)
        {
            // A fixed permission code, sent as "10005". The rest matches
            // GetAdjustmentsPermissionSet.
            const int PERMISSION = 10005;
            var queryStringParameters = new Dictionary<string, object>();
            queryStringParameters.Add("id", userId.ToString());
            queryStringParameters.Add("permission", PERMISSION.ToString());

            var mobileUserPermissionResult = await GetAsync<UserPermission>(queryStringParameters, suppressInformation: false);
            return mobileUserPermissionResult.Response;
        }
    }
}
