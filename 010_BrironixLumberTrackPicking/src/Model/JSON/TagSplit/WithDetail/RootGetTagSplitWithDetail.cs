/*
 * Reply that wraps a TagSplit object, plus the ResultBase errors list.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail
{
    public class RootGetTagSplitWithDetail : ResultBase
    {
        public TagSplit TagSplit { get; set; }
    }
}
