/*
 * Declares a key-up handler, generic over platform key code and event types, that returns a bool.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IKeyboardableRenderer<TKeycode, TKeyEvent>
    {
        bool OnKeyUp(TKeycode keyCode, TKeyEvent e);
    }
}
