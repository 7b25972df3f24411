/*
 * Print request body holding tag number, location and printer id, all as strings.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.PrintTag
{
    public class RootPrintTagPostData
    {
        public string tagnum { get; set; }
        public string loc { get; set; }
        public string printerid { get; set; }
    }
}
