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
        ReadFiles,
        Microphone,
        Contacts,
        ContactPhoto,
        Phone,
        Notification,
        // the same permissions under the names other files use
        MicroPhone = Microphone,
        ExternalStorage = Storage,
        WriteExternalStorage = Storage
    }

    public static class PermissionsEnumExtensions
    {
        /// <summary>The Android API level from which the permission is asked for at run time; older versions grant it at install.</summary>
        public static int MinAndroidSDK(this PermissionsEnum permission)
            => permission == PermissionsEnum.Notification ? 33 : permission == PermissionsEnum.AccessMediaLocation ? 29 : 23;
    }

    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
    public class PermissionAttribute : System.Attribute
    {
        public PermissionAttribute(PermissionsEnum type) { Type = type; }
        public PermissionsEnum Type { get; }
    }
}
