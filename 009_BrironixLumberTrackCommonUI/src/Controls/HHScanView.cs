/*
 * Scan entry view that checks each scanned string by handing it to the tally-barcode service
 * resolved through DependencyService, using the tally mode fixed at construction.
 */
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHScanView : HHScanViewBase
	{
        public TallyBy TallyMode { get; private set; }

	    public HHScanView(TallyBy tallyMode, bool useCamera = false)
		{
		    TallyMode = tallyMode;
		}

        /// <summary>
        /// The service is looked up on every call; the base class awaits this result but does not
        /// read the returned bool.
        /// </summary>
        protected async override Task<bool> Validate(string scannedText) {
            var tally = DependencyService.Get<IDependencyTallyBarcode>();
            return await tally.ParseScan(scannedText, bTest: false, tallyBy: TallyMode);        
        }
    }
}
