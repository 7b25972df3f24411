/*
 * Single-message reply; it does not derive from ResultBase, so it has no HasErrors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    // ReSharper disable InconsistentNaming
    public class RootMessage
    {
        public string msg { get; set; }
    }
}
