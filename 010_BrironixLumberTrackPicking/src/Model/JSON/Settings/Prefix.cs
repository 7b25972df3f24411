/*
 * Wraps a single prefix string, one entry of the settings prefix list.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Settings
{
    public class Prefix
    {
        public string prefix { get; set; }
    }
}
