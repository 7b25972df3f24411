/*
 * Asynchronously builds the list of strings used as picking data.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyPickingSettingsData
    {
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> CreatePickingDataSource();
    }
}
