/*
 * Reply that adds API messages, a transaction reference and a transaction number to ResultBase's
 * errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootConsumptionEnterTag : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
