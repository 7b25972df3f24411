/*
 * Lists barcode kinds; None is -1, so Default takes zero.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public enum BarcodeType
    {
        None = -1,
        Default,
        Inner,
        Outer,
        Pallet,
        Other,
        SellingUOM
    }
}
