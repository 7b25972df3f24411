/*
 * Detail row with its own primary key, ConsumptionTagID, plus an integer ConsumptionID and a Tag
 * string.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the ConsumptionDetail.
    public class ConsumptionTag : ITag
    {
        [PrimaryKey]
        public int ConsumptionTagID { get; set; }

        public int ConsumptionID { get; set; }

        public string Tag { get; set; }
    }
}
