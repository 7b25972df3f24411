/*
 * Reply that wraps the Tags list of TagHeader rows, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Tags
{
    public class RootTags : ResultBase
    {
        public Tags Tags { get; set; }
    }
}
