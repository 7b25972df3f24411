/*
 * Lists the positions a journey can report from the mobile device.
 */
namespace Brironix.VelroDex.Delivery.Objects
{
    public enum JourneyMobileStatus
    {
        Stopped = 0,
        Arriving = 1,
        Departing = 2
    }
}
