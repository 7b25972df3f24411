/*
 * Code-behind for a compiled-XAML list cell; the constructor only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingGroupingTemplate : ViewCell
    {
        public PickingGroupingTemplate()
        {
            InitializeComponent();
        }

    }
}
