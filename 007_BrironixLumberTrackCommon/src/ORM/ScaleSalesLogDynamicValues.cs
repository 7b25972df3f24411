namespace Brironix.LumberTrack.Common.ORM
{
    /// <summary>
    /// SegNum is a double, so matching segments depends on exact equality.
    /// </summary>
    public class ScaleSalesLogDynamicValues : Interfaces.IDynamicValue
    {
        // The log identifier
        public string TagNum { get; set; }

        // The segment where this field is located.
        public double SegNum { get; set; }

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
