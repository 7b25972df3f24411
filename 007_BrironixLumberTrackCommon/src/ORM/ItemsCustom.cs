/*
 * Pairs a location text, Loc, with an integer LocID.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class ItemsCustom
    {
        public String Loc { get; set; }

        public Int32 LocID { get; set; }
    }
}
