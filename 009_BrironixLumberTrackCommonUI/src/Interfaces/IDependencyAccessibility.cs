/*
 * Reports a font scale and offers a way to remove touch mode.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyAccessibility
    {
        float FontScale { get; }
        void RemoveTouchMode();
    }
}
