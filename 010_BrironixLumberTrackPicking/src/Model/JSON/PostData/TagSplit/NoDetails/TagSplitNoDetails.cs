/*
 * Shapes a tag split request without per-piece details as {"TagSplit":{"Tag":[...]}}. Every field
 * is a string, so the caller formats numeric values and that formatting decides the text posted;
 * for example, 12.5 formatted under a comma-decimal culture becomes "12,5".
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails
{
    public class RootTagSplitNoDetails
    {
        public TagSplit TagSplit { get; set; }
    }

    public class Tag
    {
        public string useGrid { get; set; }
        public string origQty { get; set; }
        public string pcsNomVol { get; set; }
        public string pcsVolUnit { get; set; }
        public string castFor { get; set; }
        public string sizeLabel { get; set; }
        public string POSTtagNum { get; set; }
        public string POSTupdateQty { get; set; }
        public string POSTshpNum { get; set; }
        public string POSTnewtagType { get; set; }
        public string POSTdisburse { get; set; }
    }

    public class TagSplit
    {
        public List<Tag> Tag { get; set; }
    }
}
