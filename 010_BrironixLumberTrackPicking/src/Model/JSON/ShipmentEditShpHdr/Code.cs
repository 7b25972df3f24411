/*
 * Describes one lookup code for the shipment header editor: prefix, code, description, sequence
 * and four value slots. value1 is text, value2 and value3 are double, value4 is untyped object,
 * and active is a double rather than a bool.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr
{
    public class Code
    {
        public string prefix { get; set; }
        public string code { get; set; }
        public string codedesc { get; set; }
        public string sequence { get; set; }
        public string value1 { get; set; }
        public double value2 { get; set; }
        public double value3 { get; set; }
        public object value4 { get; set; }
        public double active { get; set; }
        public double udffieldskey { get; set; }
    }
}
