/*
 * Price row pairing species and grade text with a Double Price and a CanOverride flag.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class PriceTable
    {
        public String PriceTableId { get; set; }
        public String Species { get; set; }
        public String Grade { get; set; }
        public Double Price { get; set; }
        public Boolean CanOverride { get; set; }
    }
}
