/*
 * Reply with the udf configuration list; errors is a List<object> and HasErrors is not inherited.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.UDFconfig
{
    public class RootUdfConfig
    {
        public UdfConfigList UDFconfig { get; set; }
        public List<object> errors { get; set; }
    }
}
