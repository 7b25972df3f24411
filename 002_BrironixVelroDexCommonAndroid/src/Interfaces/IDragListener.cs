/*
 * Callbacks TouchListView makes when the drag target changes and when dragging stops.
 */
namespace Brironix.VelroDex.Common.Android.Interfaces
{
    public interface IDragListener
    {
        void StartDragging(int from, int to);
        void StopDragging();
    }
}
