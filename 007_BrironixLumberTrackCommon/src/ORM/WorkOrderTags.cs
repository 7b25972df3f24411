/*
 * Work order fields as callers set them; only WONumber is numeric, and StartedDate and StVal stay
 * as text.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the tags of a WO.
    public class WorkOrderTags
    {
        public Int32 WONumber { get; set; }

        public String Location { get; set; }

        public String SubLoc { get; set; }

        public String StartedDate { get; set; }

        public String StVal { get; set; }
    }
}
