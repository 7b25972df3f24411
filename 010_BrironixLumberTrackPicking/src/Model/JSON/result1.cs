/*
 * Holds one picking line in the result1 list of MobilePickingItems: shipment and item numbers,
 * order and product text, quantities as strings, a fully shipped flag and a group number.
 * orderNumber is a string here, though order numbers are numeric in other types.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class result1
    {
        public int shpNum { get; set; }
        public int shpItem { get; set; }
        public string orderNumber { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        public string productDesc { get; set; }
        public string itemDesc { get; set; }
        public string lumberDesc { get; set; }
        public string lumberQty { get; set; }
        public string quantity { get; set; }
        public string quantityDesc { get; set; }
        public bool fullyShipped { get; set; }
        public int groupNum { get; set; }
    }
}
