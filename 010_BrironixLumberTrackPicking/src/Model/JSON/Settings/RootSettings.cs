/*
 * Top-level settings result that adds the MobileLTData block to whatever ResultBase carries.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Settings
{
    public class RootSettings : ResultBase
    {
        public MobileLTData MobileLTData { get; set; }
    }
}
