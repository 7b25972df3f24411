/*
 * A sub-location entry of four strings; Sequence is text, so it orders as text.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class SubLocValues
    {
        public String Code { get; set; }
        public String Val { get; set; }
        public String Prefix { get; set; }
        public String Sequence { get; set; }
    }
}
