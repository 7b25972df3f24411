namespace Brironix.LumberTrack.Common.Enums
{
    // Enum that indicates the different application types avaiables.
    public enum ApplicationType
    {
        // Tally Options
        Tally,

        // Picking Options
        Picking,

        // FiberTrack
        FiberTrack,

        // Other applications and devices the shared code tells apart
        LumberTrack,
        LT,
        MobileSawmill,
        Plant,
        Warehouse,
        ScanForce,
        Tablet
    }
}
