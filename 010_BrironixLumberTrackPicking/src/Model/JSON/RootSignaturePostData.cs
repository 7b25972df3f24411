/*
 * Request body that sends a signature image as a string, keyed by doctype and dockey.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootSignaturePostData
    {
        public string doctype { get; set; }
        public string dockey { get; set; }
        public string image { get; set; }
    }
}
