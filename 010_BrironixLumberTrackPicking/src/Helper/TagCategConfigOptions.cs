/*
 * Enumerates the two tag category configuration choices, Main and Query.
 */
namespace Brironix.LumberTrack.Picking.Helper
{
    public enum TagCategConfigOptions
    {
        Main,
        Query
    }
}
