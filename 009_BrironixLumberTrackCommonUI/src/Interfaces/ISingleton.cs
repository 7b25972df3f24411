/*
 * Contract with a single DoInstance method.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface ISingleton
    {
        void DoInstance();
    }
}
