/*
 * Obsolete network contract whose one IsOnline method is also marked obsolete in favour of
 * NetworkConnectivity.
 */
namespace Brironix.VelroDex.WebServices.Interfaces
{
    /// <summary>
    /// Dependency Network Interface
    /// </summary>
    [System.Obsolete("This Dependency is obsolete, use NetworkConnectivity instead.")]
    public interface IDependencyNetwork
    {
        [System.Obsolete("This method is obsolete,use NetworkConnectivity.NetworkState ")]
        bool IsOnline();
    }
}
