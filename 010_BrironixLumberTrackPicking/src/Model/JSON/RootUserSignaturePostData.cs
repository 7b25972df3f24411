/*
 * Request body that carries only an image string, with no document key.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootUserSignaturePostData
    {
        public string image { get; set; }
    }
}
