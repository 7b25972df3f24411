/*
 * Count header record in which PCNumber, Tagged and TotalTags are integers, while Started, like
 * the remaining fields, is plain text, so no date parsing happens here.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class PhysicalCount
    {
        public Int32 PCNumber { get; set; }

        public String Status { get; set; }

        public String Loc { get; set; }

        public String SubLoc { get; set; }

        public String Started { get; set; }

        public String TT { get; set; }

        public Int32 Tagged { get; set; }

        public String CountBy { get; set; }

        public Int32 TotalTags { get; set; }
    }
}
