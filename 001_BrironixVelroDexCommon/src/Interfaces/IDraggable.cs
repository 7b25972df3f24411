/*
 * Declares drag start and stop calls taking any object, with matching started and finished events.
 */
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDraggable
    {
        event EventHandler OnDragStarted;

        event EventHandler OnDragFinished;

        void StartDragging(object element);

        void StopDragging(object element);
    }
}
