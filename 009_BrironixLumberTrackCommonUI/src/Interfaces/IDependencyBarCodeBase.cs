/*
 * Barcode scanning contract; the second overload takes success, failure and exception callbacks
 * plus a validation predicate on the scanned string.
 */
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyBarcodeBase
    {
        Task<bool> ScanCode();
        Task<bool> ScanCode(Action success, Action failure, Action exception, Func<string, bool> validation);
    }
}
