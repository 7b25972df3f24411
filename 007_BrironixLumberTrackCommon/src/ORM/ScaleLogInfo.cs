using System;
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Common.ORM
{
    // The segments of a log and their dynamic values.
    public class ScaleLogInfo
    {
        /// <summary>
        /// Groups the segments of one log with that log's dynamic segment values.
        /// </summary>
        public String TagId { get; set; }

        public ObservableCollection<ScaleSlipLogSegmentBatch> SegmentList { get; set; }

        public ObservableCollection<LogSegHdrDynamicValues> DynSegList { get; set; }
    }
}
