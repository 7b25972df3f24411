using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;

namespace Brironix.LumberTrack.Common.ORM
{
    // The records of a dynamics field r linked to a ScaleLog record.
    public class LogSegDefHdrDynamicValues : IDynamicValue
    {
        // The log identifier
        public string TagNum { get; set; }

        // The segment where this field is located.
        public double SegmentNumber { get; set; }

        // attribute ID on the SAP
        public string FieldName { get; set; }

        // field type (DROPDOWN, ...)
        public string FieldType { get; set; }

        // Position of the field in the field
        public string Sequence { get; set; }

        // The value that contains.
        public string FieldValue { get; set; }
    }
}
