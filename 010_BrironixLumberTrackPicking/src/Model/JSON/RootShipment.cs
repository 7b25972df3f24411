/*
 * Reply that bundles the Shipment rows, the UserDefinedFields udf rows and an Attributes object,
 * plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootShipment : ResultBase
    {
        public Shipment Shipment { get; set; }
        public UserDefinedFieldsShipment UserDefinedFields { get; set; }
        public AttributesShipment Attributes { get; set; }
    }
}
