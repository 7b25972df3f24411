/*
 * Static class that declares no members and holds no state.
 */
namespace Brironix.LumberTrack.Picking.Helper
{
    public static class CategoriesSequences
    {
    }
}
