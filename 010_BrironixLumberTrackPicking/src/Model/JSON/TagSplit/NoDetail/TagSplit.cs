/*
 * Tag split data without detail rows: a TagSplit list of Tag entries, each with split settings and
 * a set of fields prefixed POST.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.NoDetail
{
    public class Tag
    {
        /// <summary>
        /// useGrid is a string here, while TagsEdit.Tag holds it as a bool.
        /// </summary>
        public string useGrid { get; set; }
        public string origQty { get; set; }
        public string pcsNomVol { get; set; }
        public string pcsVolUnit { get; set; }
        public string castFor { get; set; }
        public string sizeLabel { get; set; }
        /// <summary>
        /// All POST fields, including quantity and shipment number, are strings, so callers format
        /// numbers themselves.
        /// </summary>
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
