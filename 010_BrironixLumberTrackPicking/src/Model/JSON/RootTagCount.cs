/*
 * Reply that returns a single tag count alongside the ResultBase errors list.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootTagCount : ResultBase
    {
        public int TagCount { get; set; }
    }
}
