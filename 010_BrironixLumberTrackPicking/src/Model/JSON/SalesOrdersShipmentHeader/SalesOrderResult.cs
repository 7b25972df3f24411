/*
 * Narrow response shape: RootOrderHeader holds SalesOrders and errors, both pre-created by
 * constructors, and each OrderHeader carries only ordnum, cust, duedate, shpNum and the RECID and
 * HASH pairs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.SalesOrdersShipmentHeader
{
    public class OrderHeader
    {
        /// <summary>
        /// NullValueHandling.Ignore makes Json.NET skip a JSON null for these non-nullable doubles
        /// and keep 0 instead of throwing; when writing, a double is never null, so the attribute
        /// changes nothing.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double ordnum { get; set; }
        public string cust { get; set; }
        public string duedate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double shpNum { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double RECID { get; set; }
        public string HASH { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }

    public class RootOrderHeader
    {
        public SalesOrders SalesOrders { get; set; }
        public List<Error> errors { get; set; }

        public RootOrderHeader()
        {
            SalesOrders = new SalesOrders();
            errors = new List<Error>();
        }
    }

    public class SalesOrders
    {
        public List<OrderHeader> OrderHeader { get; set; }

        public SalesOrders()
        {
            OrderHeader = new List<OrderHeader>();
        }
    }
}
