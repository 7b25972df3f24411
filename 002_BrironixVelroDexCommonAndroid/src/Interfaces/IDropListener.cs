/*
 * Called by TouchListView once per drop with the original and final positions.
 */
namespace Brironix.VelroDex.Common.Android.Interfaces
{
    public interface IDropListener
    {
        void Drop(int from, int to);
    }
}
