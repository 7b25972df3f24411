/*
 * Subtracts one from both drop positions and raises OnDropped with the results, clamping the
 * target at 0 but not the source; for example, Drop(3, 1) reports 2 and 0.
 */
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Objects;
using System;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    public class TouchListViewDropListener : Java.Lang.Object, IDropListener
    {
        public event EventHandler<OnGrabbedEventArgs> OnDropped;

        public void Drop(int from, int to)
        {
            //Swapping by one position
            int fromIdx = from - 1;
            int toIdx = to - 1;

            OnDropped?.Invoke(this, new OnGrabbedEventArgs(fromIdx, toIdx <= 0 ? 0 : toIdx));
        }
    }
}
