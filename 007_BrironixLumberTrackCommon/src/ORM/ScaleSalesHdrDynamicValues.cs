using System.Linq;

namespace Brironix.LumberTrack.Common.ORM
{
    /// <summary>
    /// FieldName, FieldType, Sequence and FieldValue follow IDynamicValue. ScaleSalesNum links the
    /// row to its sales header.
    /// </summary>
    public class ScaleSalesHdrDynamicValues : Interfaces.IDynamicValue
    {
        // Scale Slip ID that is reference by this, obtained from the ScaleSlip Header record.
        public string ScaleSalesNum { get; set; }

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
