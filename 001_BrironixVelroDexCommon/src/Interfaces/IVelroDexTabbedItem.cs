/*
 * Declares read-only icon and title strings for a tab item.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IVelroDexTabbedItem
    {
        string IconTab { get; }
        string TitleTab { get; }
    }
}
