/*
 * Supplies a text box's default value and whether it is visible.
 */
namespace Brironix.LumberTrack.Common.Android.Data
{
    public interface ITextBoxDataSource
    {
        string Default { get; }

        bool Visible { get; }
    }
}
