/*
 * Gives an object a single settable string tag.
 */
namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface ITag
    {
        string Tag { get; set; }
    }
}
