/*
 * Wraps the list of UDFconfig2 entries under the UDFconfig name.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.UDFconfig
{
    public class UdfConfigList
    {
        public List<UDFconfig2> UDFconfig { get; set; }
    }
}
