/*
 * Declares focus request and clear calls with matching events. It adds four handlers with the
 * sender and FocusEventArgs signature, so they can be attached to Xamarin.Forms focus events.
 */
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IFocusable
    {
        event EventHandler<FocusEventArgs> FocusRequested;

        event EventHandler<FocusEventArgs> FocusCleared;

        void OnFocusRequested(object sender, FocusEventArgs e);

        void OnFocusCleared(object sender, FocusEventArgs e);

        void OnFocused(object sender, FocusEventArgs e);

        void OnUnfocused(object sender, FocusEventArgs e);

        void RequestFocus();

        void ClearFocus();
    }
}
