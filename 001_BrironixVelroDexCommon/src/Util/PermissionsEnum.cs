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
        AccessMediaLocation,
        UseCamera,
        AccessFiles,
        ReadFiles
    }

    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
    public class PermissionAttribute : System.Attribute
    {
        public PermissionAttribute(PermissionsEnum type) { Type = type; }
        public PermissionsEnum Type { get; }
    }
}
