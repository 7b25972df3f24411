using System.Linq;

namespace Brironix.LumberTrack.Common.ORM
{
    /// <summary>
    /// Rows are tied to a sales header only by ScaleSalesNum and TagNum. No key is declared.
    /// </summary>
    public class ScaleSalesLogHdrDynamicValues : Interfaces.IDynamicValue
    {
        // Scale Slip ID that is reference by this, obtained from the ScaleSlip Header record.
        public string ScaleSalesNum { get; set; }

        // The log identifier
        public string TagNum { get; set; }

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
