/*
 * Declares an empty view model type with no state or behaviour.
 */
namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class QueryEditTagDetailSingularViewModel
    {
    }
}
