/*
 * Creates permissions; its type parameter is named IPermission and is unconstrained.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IPermissionRequest<IPermission>
    {
        void CreatePermissions();
    }
}
