/*
 * Holds a label's code, name and sequence, all as strings.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class LabelValues
    {
        public string Code { get; set; }
        public string LabelName { get; set; }
        public string Sequence { get; set; }
    }
}
