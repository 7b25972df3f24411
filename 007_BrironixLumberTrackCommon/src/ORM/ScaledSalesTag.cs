/*
 * Stored line of a scaled sale with its own primary key, ScaledSalesTagID; Length and Diameter are
 * text, while volume and price are doubles.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;

namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaledSalesTag 
    {
        [PrimaryKey]
        public int ScaledSalesTagID { get; set; }
        public int ScaledSalesID { get; set; }
        public string PrchTag { get; set; }
        public string Length { get; set; }
        public string Diameter { get; set; }
        public string Species { get; set; }
        public string Grade { get; set; }
        public string SubLoc { get; set; }
        public bool PartialLog { get; set; }
        public string Comments { get; set; }
        public bool TagMode { get; set; }
        public string TagNum { get; set; }
        public double VolumeBF { get; set; }
        public double PriceMBF { get; set; }

        /// <summary>
        /// [Ignore] keeps ShowBF out of the table, so it is false after every load and exists only
        /// in memory.
        /// </summary>
        [Ignore]
        public bool ShowBF { get; set; }

    }
}
