/*
 * Slim pair of a tag number and a status, capitalized differently from TagHeader's fields.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Tags
{
    public class TagsToDisplay
    {
        public string Tagnum { get; set; }
        public string Tagstatus { get; set; }
    }
}
