using System;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>The row positions of a drag or a drop in a sortable list.</summary>
    public class OnGrabbedEventArgs : EventArgs
    {
        public OnGrabbedEventArgs(int from, int to) { From = from; To = to; }
        public int From { get; }
        public int To { get; }
    }
}
