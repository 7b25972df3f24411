using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the TagList for the Batch Physical Count Module.
    public class BatchPhysicalCountTagsProducts
    {
        /// <summary>
        /// Count is text, so any summing needs parsing first.
        /// </summary>
        public Int32 PCNumber { get; set; }

        public String Location { get; set; }

        public String TagNumber { get; set; }

        public String SubLoc { get; set; }

        public String PT { get; set; }

        public String Product { get; set; }

        public String InventoryAttributes { get; set; }
        
        public String InventoryAttributes2 { get; set; }

        public String Count { get; set; }

        // The labels that are need to be displayed on the page
        public String LabelPT { get; set; }

        /// <summary>
        /// The label fields repeat for every row so a page can bind captions directly.
        /// </summary>
        public String LabelProduct { get; set; }

        public String LabelInv { get; set; }

        public String LabelCount { get; set; }

        public String LabelSubLoc { get; set; }

        // Session User
        public String CountBy { get; set; }

        // Record Primary Key
        public int ProductId { get; set; }

        // Datetime of record insertion
        public String DateAdded { get; set; }
    }
}
