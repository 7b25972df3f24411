/*
 * Creates a width tally data source returned as an untyped object.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyWidthTally
    {
        object CreateTallyDataSource();
    }
}
