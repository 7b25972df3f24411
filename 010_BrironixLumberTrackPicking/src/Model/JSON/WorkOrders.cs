/*
 * Wraps the list of OrderHeader rows that RootWorkOrder returns.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class WorkOrders
    {
        public System.Collections.Generic.List<OrderHeader> OrderHeader { get; set; }
    }
}
