/*
 * A result envelope that adds, to ResultBase, a Vendors object holding the vendor list.
 */
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking.Model
{
    public class RootMobilePickingVendors : ResultBase
    {
        public Vendors Vendors { get; set; }
    }
}
