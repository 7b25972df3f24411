/*
 * A tabbed page titled "Add Consumption", whose tabs come from its compiled XAML; the title is set
 * after the XAML loads, so it overrides any XAML title.
 */
using Brironix.LumberTrack.Common.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchAddConsumptionTabbedPage : HHTabbedPage
    {
        public BatchAddConsumptionTabbedPage()
        {
            InitializeComponent();
            Title = "Add Consumption";
        }
    }
}
