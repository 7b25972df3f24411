/*
 * Page that displays order header notes, compiling its XAML layout and binding its controls to the
 * supplied notes view model.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingAvailableHeaderNotes : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
    {
        public PickingAvailableHeaderNotes(GetOrderHeaderNotesViewModel model)
        {
            InitializeComponent();

            // Set after InitializeComponent, so the controls built from the XAML are bound to this
            // model.
            BindingContext = model;
        }
    }
}
