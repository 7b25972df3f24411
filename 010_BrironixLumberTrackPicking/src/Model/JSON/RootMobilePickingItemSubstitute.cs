/*
 * Reply that holds a substitute item in the same MobilePickingItem shape, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootMobilePickingItemSubstitute : ResultBase
    {
        public MobilePickingItem MobilePickingItemSubstitute { get; set; }
    }
}
