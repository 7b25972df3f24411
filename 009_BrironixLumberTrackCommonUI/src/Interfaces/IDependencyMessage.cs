/*
 * Shows a message; an optional flag asks to replace one already shown.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyMessage
    {
        void Show(string message, bool replaceIfExist=false);
    }
}
