/*
 * One defect entry of a log segment; ScaleLogSegInfo holds lists of these in SegDefList.
 */
namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaleSlipLogSegDefBatch
    {
        public string systemTagId { get; set; }
        public double segmentNumber { get; set; }
        public string defectType { get; set; }
        public double deductRate { get; set; }
        public string deductUnit { get; set; }
        public double numDeductions { get; set; }
        public double deductAmt { get; set; }
        public bool affectNetWeight { get; set; }
    }
}
