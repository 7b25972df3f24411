using System;
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Common.ORM
{
    // The defects of a log segment and their dynamic values.
    public class ScaleLogSegInfo
    {
        /// <summary>
        /// SegNum is compared as a double when matching defects to their segment.
        /// </summary>
        public String TagId { get; set; }

        public Double SegNum { get; set; }

        public ObservableCollection<ScaleSlipLogSegDefBatch> SegDefList { get; set; }

        public ObservableCollection<LogSegDefHdrDynamicValues> DynSegDefList { get; set; }
    }
}
