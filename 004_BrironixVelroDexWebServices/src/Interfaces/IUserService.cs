namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Common.Interfaces;
    using Common.Objects;

    /// <summary>
    /// This interface defines all the methods to manage user permissions and notes. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IUserService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get a user permission set that can be null
        /// </summary>
        /// <param name="userId">The user id to define the user permission set</param>
        /// <returns>the permission set for the permission by portal and if the user is active</returns>
        Task<UserPermission> GetAdjustmentsPermissionSet(int userId);

        /// <summary>
        /// Defines if the user has the specified permission implementing the behaviour defined in has_permission_str stored proceduere
        /// </summary>
        /// <param name="userId">The user id</param>
        /// <param name="permission">The permission id</param>
        /// <param name="askPermissionName">Indicates whether the permission name is required or not.</param>
        /// <returns>A process object with the following properties:
        /// _pass_ : true if the user has the permission, false otherwise.
        /// permission_name : the name of the permission.</returns>
        Task<Dictionary<string, object>> HasPermission(int userId, Common.Objects.Enumerations.Permission permission, bool askPermissionName);

        /// <summary>
        /// Adds the note.
        /// </summary>
        /// <param name="userID">the user identifier.</param>
        /// <param name="mobileNote">the mobile note.</param>
        /// <returns>
        /// An object of ServiceResponse with a boolean as result if the returned status is success.
        /// </returns>
        Task<ServiceResponse<bool>> AddNote(int userID, MobileNote mobileNote);

        /// <summary>
        /// Determines whether [is able to add notes] [the specified user identifier].
        /// </summary>
        /// <param name="userID">the user identifier.</param>
        /// <returns>
        ///   <c>true</c> if this instance is able to add notes; otherwise, <c>false</c>.
        /// </returns>
        Task<ServiceResponse<bool>> CanUserAddNotes(int userID);

        /// <summary>
        /// Asynchronous method to get a specific user permission.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="permission">The permission.</param>
        /// <returns>
        /// An object of ServiceResponse with a UserPermission as result if the returned status is success.
        /// </returns>
        Task<UserPermission> GetUserPermission(int userID, Common.Objects.Enumerations.Permission permission);

        /// <summary>
        /// Asynchronous method to Get a user permission set that can be null.
        /// </summary>
        /// <param name="userId">The user Id to define the user permission set.</param>
        /// <returns>The permission set for the permission by portal and if the user is active.</returns>
        Task<UserPermission> GetVariancePermissionSet(int userId);

        /// <summary>
        /// Asynchronous method to Get a user permission set that can be null.
        /// </summary>
        /// <param name="userId">The user Id to define the user permission set.</param>
        /// <returns>The permission set for the permission by portal and if the user is active.</returns>
        Task<UserPermission> GetStockActualAndAllocalledPermissionSet(int userId);
    }
}
