/*
 * Describes one udf slot: its table and field name, display label, type, format, prefix and
 * maximum length, the last of these typed double.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.UDFconfig
{
    public class UDFconfig2
    {
        public string udftablename { get; set; }
        public string udffieldname { get; set; }
        public string udffieldlabel { get; set; }
        public string udffieldtype { get; set; }
        public string udffieldformat { get; set; }
        public string udffieldprefix { get; set; }
        public double udffieldmaxlen { get; set; }
    }
}
