/*
 * Wraps the list of header lookup Code rows; the list stays null until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class Codes
    {
        public List<Code> Code { get; set; }
    }
}
