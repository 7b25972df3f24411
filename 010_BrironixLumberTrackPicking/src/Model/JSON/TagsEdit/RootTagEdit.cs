/*
 * Tag edit result: ResultBase plus the Tags block of tags, details and lists.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsEdit
{
    public class RootTagEdit : ResultBase
    {
        public Tags Tags { get; set; }
    }
}
