/*
 * Builds a grid view from its compiled XAML and places a caller-supplied search bar in row 3,
 * spanning columns 0 and 1.
 */
namespace Brironix.LumberTrack.Picking.Views {
    using Brironix.LumberTrack.Common.UI.Controls;
    using Xamarin.Forms;
    using Common.Interfaces;


    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ShippingSummary : Xamarin.Forms.Grid, Common.UI.Interfaces.IDialogView {
        public ShippingSummary(HHHeaderSearchBar searchBar) {
            this.InitializeComponent();
            // These row and column values are attached properties stored on the search bar, and
            // this grid applies them once the bar is added.
            Grid.SetRow(searchBar, 3);
            Grid.SetColumn(searchBar, 0);
            Grid.SetColumnSpan(searchBar, 2);
            
            this.Children.Add(searchBar);
        }
    }
}
