/*
 * Declares awaitable work executed against an IProgressSink, plus a Cancel call.
 */
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IProgressSource
    {
        Task Execute(IProgressSink sink);

        void Cancel();
    }
}
