/*
 * Wraps the list of TruckInspection rows that RootInspection returns.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.TruckInspection
{
    public class TruckInspections
    {
        public List<TruckInspection> TruckInspection { get; set; }
    }
}
