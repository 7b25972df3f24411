/*
 * A wrapper whose Vendor property holds the list of Vendor records.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model
{   
    public class Vendors
    {
        public List<Vendor> Vendor { get; set; }
    }
}
