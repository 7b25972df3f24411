/*
 * Declares an indexed element with short index and offsets, an Activate call, and an event
 * carrying IndexableFocusChangingEventArgs.
 */
using Brironix.VelroDex.Common.Objects;
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IIndexable
    {
        event EventHandler<IndexableFocusChangingEventArgs> IndexableFocusChanging;

        short Index { get; set; }

        short OffsetX { get; set; }

        short OffsetY { get; set; }

        void Activate();
    }
}
