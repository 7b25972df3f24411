/*
 * Listener bound to a key string, subscribed and unsubscribed around page appearing.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IKeyShortcutListener
    {
        string Key { get; set; }
        void SubscribeOnAppearing();
        void UnsubscribeOnAppearing();
    }
}
