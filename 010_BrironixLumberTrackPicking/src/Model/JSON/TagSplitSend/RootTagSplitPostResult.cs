/*
 * Result of posting a tag split: ResultBase plus a transaction reference and number.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplitSend
{
    public class RootTagSplitPostResult : ResultBase
    {
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
