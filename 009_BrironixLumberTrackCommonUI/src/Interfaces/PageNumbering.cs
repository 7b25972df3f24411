/*
 * Which pages get numbers: none, every page, or all but the first.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public enum PageNumbering
    {
        None,
        All,
        NotFirstPage
    }
}
