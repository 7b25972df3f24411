/*
 * Reply with a transaction reference and number; TrnNum is a string here, not int as in the other
 * replies.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootMobilePickingSetSignature : ResultBase
    {
        public string TrnRef { get; set; }
        public string TrnNum { get; set; }
    }
}
