/*
 * Reply that returns a transaction reference and number for a BOL print, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootPrintBOL : ResultBase
    {
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
