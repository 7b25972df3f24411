/*
 * Callbacks for network availability: one when it becomes available and one when it becomes
 * unavailable.
 */
namespace Brironix.LumberTrack.Common.Android.Listeners
{
    public interface INetworkStateReceiverListener
    {
        void onNetworkAvailable();
        void onNetworkUnavailable();
    }
}
