using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    /// <summary>
    /// Lists the tag printers of a location and keeps the id of the one picked (empty when none).
    /// </summary>
    public class LocationTagPrinters
    {
        public string Actiontouse { get; private set; }

        public async Task Call(string loc)
        {
            var printers = new QueryTagPrinterViewModel(null, loc, null, true).RootTagPrinter?.TagPrinters?.ToList();
            Actiontouse = string.Empty;
            if (printers == null || printers.Count == 0) return;
            var pick = printers.Count == 1 ? printers[0].tagprinter
                : await Application.Current.MainPage.DisplayActionSheet("Select Printer", "Cancel", null, printers.Select(p => p.tagprinter).ToArray());
            Actiontouse = printers.FirstOrDefault(p => p.tagprinter == pick)?.printerid ?? string.Empty;
        }
    }
}
