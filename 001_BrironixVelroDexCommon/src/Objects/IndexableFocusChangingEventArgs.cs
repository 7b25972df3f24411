/*
 * Event data carrying the indexable element whose focus is changing; it is set once in the
 * constructor and read-only afterwards.
 */
using System;
using Brironix.VelroDex.Common.Interfaces;

namespace Brironix.VelroDex.Common.Objects
{
    public class IndexableFocusChangingEventArgs : EventArgs
    {
        public IndexableFocusChangingEventArgs(Interfaces.IIndexable view)
        {
            Element = view;
        }

        public IIndexable Element { get; private set; }
    }
}
