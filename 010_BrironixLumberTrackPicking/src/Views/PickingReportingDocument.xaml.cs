/*
 * A "Pick List" page that, each time it leaves the screen, has the platform's registered
 * IDependencyExportFile service run DeletePDFile.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingReportingDocument : HHContentPage
    {
        public PickingReportingDocument()
        {
            InitializeComponent();
            Title = "Pick List";
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs on every disappearance, including when another page is pushed over this
            // one, not only when the page closes.
            DependencyService.Get<IDependencyExportFile>().DeletePDFile();
        }
    }
}
