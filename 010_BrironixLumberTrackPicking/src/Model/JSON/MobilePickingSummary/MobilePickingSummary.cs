/*
 * Holds the data for a picking summary response. RootPickingSummary adds a MobilePickingSummary to
 * the ResultBase fields. Its result1 list holds Result1 entries with shipment numbers, order and
 * product texts, a fully-shipped flag and a group number.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.MobilePickingSummary
{
    public class MobilePickingSummary
    {
        public List<Result1> result1 { get; set; }
    }

    public class Result1
    {
        public int shpNum { get; set; }
        public int shpItem { get; set; }
        public string orderNumber { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        public string productDesc { get; set; }
        public string itemDesc { get; set; }
        public string lumberDesc { get; set; }
        /// <summary>
        /// Lumber and quantity amounts are typed as strings, so callers must parse them before
        /// doing arithmetic.
        /// </summary>
        public string lumberQty { get; set; }
        public string quantity { get; set; }
        public string quantityDesc { get; set; }
        public bool fullyShipped { get; set; }
        public int groupNum { get; set; }
    }

    public class RootPickingSummary : ResultBase
    {
        public MobilePickingSummary MobilePickingSummary { get; set; }
    }
}
