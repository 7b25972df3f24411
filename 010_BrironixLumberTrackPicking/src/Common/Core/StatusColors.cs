/*
 * Three status values; as plain members they number 0, 1, 2.
 */
namespace Brironix.LumberTrack.Common.Model.Enum
{
    public enum StatusColors
    {
        Open,
        InProgress,
        Completed
    }
}
