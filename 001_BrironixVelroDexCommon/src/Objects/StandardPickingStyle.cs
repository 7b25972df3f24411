/*
 * Lists picking styles with implicit values from zero, StandardPicking first.
 */
namespace Brironix.VelroDex.Common.Objects
{
    public enum StandardPickingStyle
    {
        StandardPicking,
        AdvancedPickingConfirmation,
        PickingByZone,
        PickingByProductManager,
        AdvancedPickingByZone
    }
}
