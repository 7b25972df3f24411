using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;
using System.Linq;

namespace Brironix.LumberTrack.Common.ORM
{
    // The records of a dynamics field r linked to a ScaleSlip.
    public class SlpHdrDynamicValues : IDynamicValue
    {
        // Scale Slip ID that is reference by this, obtained from the ScaleSlip Header record.
        public string ScaleSlipNum { get; set; }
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
