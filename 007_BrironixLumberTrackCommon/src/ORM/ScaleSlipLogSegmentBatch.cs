/*
 * One segment of a log, with length, diameter and gross volume as doubles and defQty as an
 * integer; ScaleLogInfo holds lists of these in SegmentList.
 */
namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaleSlipLogSegmentBatch
    {
        public string systemTagId { get; set; }
        public double segmentNumber { get; set; }

        public string spgrId { get; set; }
        public string species { get; set; }

        public string grade { get; set; }

        public double length { get; set; }

        public double diameter { get; set; }

        public double grossVol { get; set; }

        public string comments { get; set; }

        public int defQty { get; set; }
    }
}
