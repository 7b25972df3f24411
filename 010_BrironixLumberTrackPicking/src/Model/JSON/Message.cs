/*
 * One JSON message entry: a field label and value, a visibility flag and an integer seq.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class Message
    {
        public string fieldLabel { get; set; }
        public string fieldValue { get; set; }
        public bool fieldVisible { get; set; }
        public int seq { get; set; }
    }
}
