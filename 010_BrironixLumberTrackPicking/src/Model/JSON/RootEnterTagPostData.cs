/*
 * Request body that sends an rwonum together with a tag number string.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootEnterTagPostData
    {
        public int rwonum { get; set; }
        public string tagnum { get; set; }
    }
}
