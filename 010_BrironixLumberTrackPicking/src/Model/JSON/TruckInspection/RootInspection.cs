/*
 * Reply that wraps the TruckInspections list, plus the ResultBase errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TruckInspection
{
    public class RootInspection : ResultBase
    {
        public TruckInspections TruckInspections { get; set; }
    }
}
