/*
 * Kinds of Bluetooth device, with Unknown as the catch-all.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public enum BTDeviceType
    {
        Computer,
        Laptop,
        Phone,
        Unknown
    }
}
