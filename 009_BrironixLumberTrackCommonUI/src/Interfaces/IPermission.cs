/*
 * Contracts for describing a runtime permission (its platform permission strings, name, reason and
 * granted flag) and for requesting one, with the result exposed through a TaskCompletionSource.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IPermission
    {
        ReadOnlyCollection<string> Permission { get; }
        bool IsAllowed { get; set; }
        string Reason { get; }
        string Name { get; }
    }

    public interface IDependencyPermission
    {
        TaskCompletionSource<bool> RequestPermission(string permission, string reason);
        void RequestResult(int requestCode, string[] permissions, int grantResults);
    }
}
