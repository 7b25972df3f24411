/*
 * Reply to saving inspection data: a transaction reference and number, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TruckInspection
{
    public class RootSaveInspectionInfo : ResultBase
    {
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
