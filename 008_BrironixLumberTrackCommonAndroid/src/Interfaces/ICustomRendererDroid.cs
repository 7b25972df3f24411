/*
 * Lets an Android renderer receive a forwarded key code together with its KeyEvent.
 */
using Android.Views;

namespace Brironix.LumberTrack.Common.Android.Interfaces
{
    public interface ICustomRendererDroid
    {
        void SendKeyCommand(Keycode keyCode, KeyEvent e);

    }
}
