namespace Brironix.VelroDex.Common.Util
{
    /// <summary>
    /// Only Camera is pinned to 0; the others follow declaration order.
    /// </summary>
    public enum PermissionsEnum
    {
        Camera = 0,
        Storage,
        ReadExternalStorage,
        Location,
        Flashlight,
        AccessMediaLocation
    }
}
