using System.Collections.Generic;
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking
{
    // The orders of one shipment bundle chosen on the carrier list, processed together.
    public class ProcessRequestGroup
    {
        public List<ShipmentOrder> Orders { get; } = new List<ShipmentOrder>();
    }
}
