/*
 * Shapes a tag split request with details: TagSplit carries a TagDetail list and a Tag list side
 * by side. Tag has the same fields as the no-details Tag but is a separate type, so values must be
 * copied member by member between them.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails
{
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

    /// <summary>
    /// Every TagDetail value, quantities and recRecid included, is a string formatted by the
    /// caller.
    /// </summary>
    public class TagDetail
    {
        public string pcsSize { get; set; }
        public string pcsLength { get; set; }
        public string grade { get; set; }
        public string updateQty { get; set; }
        public string origQty { get; set; }
        public string recRecid { get; set; }
        public string action { get; set; }
        public string pcsNomVol { get; set; }
        public string linealQty { get; set; }
    }

    public class TagSplit
    {
        public List<TagDetail> TagDetail { get; set; }
        public List<Tag> Tag { get; set; }
    }
}
