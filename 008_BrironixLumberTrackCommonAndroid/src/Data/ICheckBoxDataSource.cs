/*
 * Reports a check box's default checked state and whether it is hidden.
 */
namespace Brironix.LumberTrack.Common.Android.Data
{
    public interface ICheckBoxDataSource
    {
        bool Default { get; }

        bool Hidden { get; }
    }
}
