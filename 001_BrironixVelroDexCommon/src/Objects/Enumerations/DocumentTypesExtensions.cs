/*
 * Sorts document types into two sets with a switch: seven named types answer true and every other
 * value answers false.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public static class DocumentTypesExtensions
    {
        /// <summary>
        /// Documents whose drops share a stop when they go to the same address.
        /// </summary>
        public static bool IsAGroupByAddressType(this DocumentTypes documentType)
        {
            switch (documentType)
            {
                case DocumentTypes.SalesOrder:
                case DocumentTypes.PickingNote:
                case DocumentTypes.DeliveryNote:
                case DocumentTypes.CreditNote:
                case DocumentTypes.CustomerReturn:
                case DocumentTypes.SupplierReturn:
                case DocumentTypes.ExternalDocument:
                    return true;
                // Any other value, including an integer cast to DocumentTypes that names no
                // member, lands here and is not grouped by address.
                default:
                    return false;
            }
        }
    }
}
