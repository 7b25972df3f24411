/*
 * Declares device queries for a unique identifier, embedded XML by name, key code names, an
 * Android AppCompat check and the IP address.
 */
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDevice
    {
        string GetDeviceUniqueIdentifier();

        string LoadEmbeddedXML(string xmlName);

        bool IsKeyCodeOf(int keyCode, string keyCodeName);

        string GetKeyCodeName(int keyCode);

        bool IsAppCompat(IPlatformElementConfiguration<Xamarin.Forms.PlatformConfiguration.Android, Element> android);

        string GetIPAddress();
    }
}
