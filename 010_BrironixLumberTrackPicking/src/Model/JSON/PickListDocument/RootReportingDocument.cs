/*
 * Holds a reporting document response: an image string plus an untyped errors list.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PickListDocument
{
    public class RootReportingDocument
    {
        public string image { get; set; }
        public List<object> errors { get; set; }
    }
}
