/*
 * Declares cell state for a drag indicator flag and string, and a shadow mark flag.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDraggableCellContext
    {
        bool ShowDraggableIndicator { get; set; }

        string DraggableIndicator { get; set; }

        bool ShadowMark { get; set; }
    }
}
