/*
 * Holds one device entry with a BTDeviceType, name, address, paired state and LastBindingObject
 * flag; name and address start as empty strings.
 */
using Brironix.LumberTrack.Common.Enums;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class BTDevice
    {
        public BTDeviceType DeviceType { get; set; }
        public string DeviceName { get; set; } = string.Empty;
        public string DeviceAddress { get; set; } = string.Empty;
        public bool IsPaired { get; set; }
        public bool LastBindingObject { get; set; } = false;
    }
}
