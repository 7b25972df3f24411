/*
 * Lists the four apps, Delivery being zero.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public enum VelroDexApp
    {
        Delivery,
        Picking,
        Count,
        Receipt
    }
}
