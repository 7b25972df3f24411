/*
 * Wraps a single RowValue string and has no errors list of its own.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class TagInfoResult
    {
        public string RowValue { get; set; }
    }
}
