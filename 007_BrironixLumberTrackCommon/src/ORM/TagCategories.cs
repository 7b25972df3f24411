/*
 * Scanned tag with six category values and six label strings, keyed in SQLite.Net by ScanTime.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class TagCategories
    {
        /// <summary>
        /// The scan time is the primary key, so two scans stored with the same value map to one
        /// row.
        /// </summary>
        [PrimaryKey]
        public long ScanTime { get; set; }

        [Ignore]
        public string FormattedScanTime
        {
            // Reads ScanTime as DateTime ticks and formats it with the current culture; a value
            // outside DateTime's tick range throws ArgumentOutOfRangeException.
            get { return new DateTime(ScanTime).ToString(); }
        }

        public string TagNum { get; set; }
        public string ProType { get; set; }
        public string TagCat1 { get; set; }
        public string TagCat2 { get; set; }
        public string TagCat3 { get; set; }
        public string TagCat4 { get; set; }
        public string TagCat5 { get; set; }
        public string TagCat6 { get; set; }
        public string Status { get; set; }

        public string LabelTagCat1 { get; set; }
        public string LabelTagCat2 { get; set; }
        public string LabelTagCat3 { get; set; }
        public string LabelTagCat4 { get; set; }
        public string LabelTagCat5 { get; set; }
        public string LabelTagCat6 { get; set; }
    }
}
