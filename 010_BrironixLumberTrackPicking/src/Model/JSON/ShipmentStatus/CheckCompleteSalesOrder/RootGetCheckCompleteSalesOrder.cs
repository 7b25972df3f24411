/*
 * Top-level result of the complete-order check: the check data and a typed errors list.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder
{
    public class RootGetCheckCompleteSalesOrder
    {
        public CheckCompleteSalesOrder CheckCompleteSalesOrder { get; set; }
        public List<Error> errors { get; set; }

        /// <summary>
        /// Both members start non-null: an empty CheckCompleteSalesOrder, whose own constructor
        /// creates an empty list, and an empty errors list.
        /// </summary>
        public RootGetCheckCompleteSalesOrder()
        {
            this.CheckCompleteSalesOrder = new CheckCompleteSalesOrder();
            errors = new List<Error>();
        }
    }
}
