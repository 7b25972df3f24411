/*
 * Called by TouchListView with the dragged row's original position when that row is removed.
 */
namespace Brironix.VelroDex.Common.Android.Interfaces
{
    public interface IRemoveListener
    {
        void Remove(int which);
    }
}
