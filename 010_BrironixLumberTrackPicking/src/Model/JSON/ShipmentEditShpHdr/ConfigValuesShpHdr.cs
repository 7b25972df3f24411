/*
 * Describes one configurable shipment header field: its name, label, current value, type, format
 * and prefix as strings. The maximum length is held as a double, so an integer limit such as 30
 * reads as 30.0.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class ConfigValuesShpHdr
    {
        public string FieldName { get; set; }
        public string FieldLabel { get; set; }
        public string FieldValue { get; set; }
        public string FieldType { get; set; }
        public string FieldFormat { get; set; }
        public string FieldPrefix { get; set; }
        public double FieldMaxLen { get; set; }
    }
}
