/*
 * Holds one settings code row as four strings; seq is text, so ordering by it is textual, e.g.
 * "10" before "9".
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Settings
{
    public class Code
    {
        public string prefix { get; set; }
        public string code { get; set; }
        public string val { get; set; }
        public string seq { get; set; }
    }
}
