/*
 * Wraps the list of TagHeader rows that RootTags returns.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.Tags
{
    public class Tags
    {
        public List<TagHeader> TagHeader { get; set; }
    }
}
