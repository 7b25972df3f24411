/*
 * Links a tag number to a count number, a location and a sub-location; all but PCNumber are text.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class PhysicalCountTags
    {
        public Int32 PCNumber { get; set; }

        public String TagNumber { get; set; }

        public String Location { get; set; }

        public String SubLoc { get; set; }
    }
}
