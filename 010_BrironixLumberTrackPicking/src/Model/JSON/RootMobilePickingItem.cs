/*
 * Reply that holds one MobilePickingItem, a transaction reference and a number, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootMobilePickingItem : ResultBase
    {
        public MobilePickingItem MobilePickingItem { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
