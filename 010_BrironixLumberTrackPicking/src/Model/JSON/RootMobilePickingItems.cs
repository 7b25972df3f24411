/*
 * Reply that wraps the MobilePickingItems list of picking rows, plus the errors list from
 * ResultBase.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    // ReSharper disable once InconsistentNaming
    public class RootMobilePickingItems : ResultBase
    {
        public MobilePickingItems MobilePickingItems { get; set; }
    }
}
