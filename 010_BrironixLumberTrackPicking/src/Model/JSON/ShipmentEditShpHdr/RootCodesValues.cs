/*
 * Response wrapper pairing the Codes block with an untyped errors list.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class RootCodesValues
    {
        public Codes Codes { get; set; }
        public List<object> errors { get; set; }
    }
}
