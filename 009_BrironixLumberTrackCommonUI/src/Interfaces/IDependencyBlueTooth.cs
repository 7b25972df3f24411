/*
 * Asynchronous Bluetooth contract. Discovery hands each found BTDevice to a callback and can be
 * stopped, and connecting reports its outcome through separate success and failure callbacks.
 */
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Objects;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyBlueTooth
    {
        Task<bool> Scan4Devices(Func<BTDevice, bool> action);
		Task<bool> StopDiscovering();
        Task<bool> ConnectBTDevice(BTDevice device, Func<BTDevice, bool> success, Func<BTDevice, bool> fail);
    }
}
