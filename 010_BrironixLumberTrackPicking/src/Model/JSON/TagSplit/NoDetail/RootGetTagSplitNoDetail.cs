/*
 * Result of a tag split lookup without detail rows: ResultBase plus a TagSplit.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.NoDetail
{
    public class RootGetTagSplitNoDetail : ResultBase
    {
        public TagSplit TagSplit { get; set; }
    }
}
