/*
 * Declares a control that raises events to request history and to ask that a given View be closed.
 */
using Brironix.VelroDex.Common.Objects;
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IHistoryKeeperControl
    {
        event EventHandler<HistoryRequestedEventArgs> HistoryRequested;

        event EventHandler<View> CloseRequested;
    }
}
