/*
 * Adds a scan overload keyed by a TallyBy mode, and parsing of already scanned text with a test
 * flag.
 */
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Enums;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyTallyBarcode: IDependencyBarcodeBase
    {
        Task<bool> ScanCode(Action sucess, Action failure, Action error, TallyBy tallyMode);
        Task<bool> ParseScan(string scannedText, bool bTest, TallyBy tallyBy);
    }
}
