/*
 * Holds the list of complete-order entries; the constructor creates an empty list, so callers can
 * add to it or loop over it without a null check.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder
{
    public class CheckCompleteSalesOrder
    {
        public List<CompleteSalesOrder> CompleteSalesOrder { get; set; }

        public CheckCompleteSalesOrder()
        {
            CompleteSalesOrder = new List<CompleteSalesOrder>();
        }
    }
}
