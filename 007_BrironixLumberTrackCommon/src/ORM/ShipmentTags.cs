/*
 * Row type of the list passed to IDependencyExportFile.CreateShippingFile; DateAdded is text.
 */
namespace Brironix.LumberTrack.Common.ORM
{
    public class ShipmentTags
    {
        public int ShipmentNumber { get; set; }

        public int OrderNumber { get; set; }

        public string TagNumber { get; set; }

        public string DateAdded { get; set; }
    }
}
