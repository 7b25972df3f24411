/*
 * Declares a KeyPressed event and a SendKeyPressed method with the matching handler signature for
 * passing key presses on.
 */
using Brironix.VelroDex.Common.Objects;
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IKeyboardable
    {
        event EventHandler<KeyPlatformEventArgs> KeyPressed;

        void SendKeyPressed(object sender, KeyPlatformEventArgs e);
    }
}
