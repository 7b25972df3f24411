/*
 * Wraps a TruckInspections object from the Model.JSON.TruckInspection namespace as the single root
 * property of the body.
 */
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model.JSON.TruckInspection;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TruckInspection
{
    public class RootInspectionPostData
    {
        public TruckInspections TruckInspections { get; set; }
    }
}
