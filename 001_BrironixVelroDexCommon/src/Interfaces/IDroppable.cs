/*
 * Declares a Drop call taking any object and an OnDropped event.
 */
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDroppable
    {
        event EventHandler OnDropped;

        void Drop(object element);
    }
}
