/*
 * Request body that names a shipment, an item, a tag and an order; skipError is sent as a string,
 * not as a bool, and ordNum is an int.
 */
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootShippingPostData
    {
        public int shpNum { get; set; }
        public int shpItem { get; set; }
        public string tagNum { get; set; }
        public string skipError { get; set; }
        public int ordNum { get; set; }
    }
}
