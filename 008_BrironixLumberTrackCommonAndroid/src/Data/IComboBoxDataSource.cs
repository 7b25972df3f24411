/*
 * Supplies a combo box's title and items for a selection, its default and its visibility.
 */
namespace Brironix.LumberTrack.Common.Android.Data
{
    public interface IComboBoxDataSource
    {
        string GetTitle(string selection);
        string[] GetItems(string selection);
        string Default { get; }

        bool Visible { get; }

    }
}
