/*
 * Holds one tag's split details with every value typed string, quantities such as origQty
 * included, so numbers must be parsed before any arithmetic. The POST-prefixed fields form their
 * own group: a tag number, an update quantity, a shipment number, a new tag type and a disburse
 * value.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail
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
}
