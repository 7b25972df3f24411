/*
 * Report tree node with a settable parent and read-only text formatting.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IReportNode
    {
        ITextFormat Formatting { get; }
        IReportNode Parent { get; set; }
    }
}
