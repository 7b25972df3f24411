/*
 * Adjustment record for one tag under an integer TranNum, with a status and five description
 * strings, Desc1 through Desc5.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class TagAdjust
    {
        public Int32 TranNum { get; set; }

        public String Status { get; set; }

        public String Desc1 { get; set; }

        public String Desc2 { get; set; }

        public String Desc3 { get; set; }

        public String Desc4 { get; set; }

        public String Desc5 { get; set; }

        public String TagNumber { get; set; }
    }
}
