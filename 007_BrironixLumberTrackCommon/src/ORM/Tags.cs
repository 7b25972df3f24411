/*
 * Row type of the list passed to IDependencyExportFile.CreateConsumptionFile; WONumber is an
 * integer and the rest are text.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class Tags
    {
        public Int32 WONumber { get; set; }

        public String Location { get; set; }

        public String TagNumber { get; set; }

        public String DateAdded { get; set; }
    }
}
