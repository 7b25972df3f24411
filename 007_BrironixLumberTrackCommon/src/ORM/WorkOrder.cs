/*
 * Work order summary with an integer WONumber and with Status, Loc and Started held as text.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class WorkOrder
    {
        public Int32 WONumber { get; set; }

        public String Status { get; set; }

        public String Loc { get; set; }

        public String Started { get; set; }
    }
}
