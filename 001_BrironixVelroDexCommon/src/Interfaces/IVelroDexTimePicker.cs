/*
 * Declares Cancelled and TimeChanged events, each paired with a send call, SendCancellation and
 * SendTimeChange.
 */
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IVelroDexTimePicker
    {
        event EventHandler Cancelled;

        event EventHandler TimeChanged;

        void SendCancellation();

        void SendTimeChange();
    }
}
