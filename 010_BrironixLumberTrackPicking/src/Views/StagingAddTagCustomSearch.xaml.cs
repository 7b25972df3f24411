using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StagingAddTagCustomSearch : Grid
    {
        HHHeaderSearchBar SearchBar;
        PickingOrderDetailsSummaryViewModel SumModel;
        PickingOrderDetailsViewModel DetModel;
        bool IsSum;
        public string Text { get => SearchBar.ViewModel.SearchText; set => SearchBar.ViewModel.SearchText = value; }

        /// <summary>
        /// The model argument must be a PickingOrderDetailsSummaryViewModel when isSummary is true
        /// and a PickingOrderDetailsViewModel otherwise, or the cast throws.
        /// </summary>
        public StagingAddTagCustomSearch (bool isSummary, HHHeaderSearchBar searchBar, object model)
        {
            InitializeComponent ();

            IsSum = isSummary;

            // We use the isSummary to determine which model to utilize
            // when we update the search bar with new values from our entry.
            if (IsSum)
            {
                SumModel = (PickingOrderDetailsSummaryViewModel)model;
            }
            else
            {
                DetModel = (PickingOrderDetailsViewModel)model;
            }

            SearchBar = searchBar;

            // The passed search bar goes in row 1, under the sub-location entry that sits in row
            // 0.
            Grid.SetRow(searchBar, 1);
            Grid.SetColumn(searchBar, 0);
            Children.Add(searchBar);

            // Have an event fire if the value is changed and update the sublocation and 
            // shipping tag view model objects.
            entrySubLocValue.PropertyChanged += EntrySubLocValue_PropertyChanged;
        }

        /// <summary>
        /// This fires for every property change on the entry, not only Text, so the sub-location is
        /// copied on each one.
        /// </summary>
        private void EntrySubLocValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Update the associated VM object, and then apply the set the
            // searchbar.
            if (IsSum)
            {
                // Only the model matching IsSum is set; the other field stays null.
                SumModel.ShippingTagSearchViewModel.SubLocation = entrySubLocValue.Text;
            }
            else
            {
                DetModel.ShippingTagSearchViewModel.SubLocation = entrySubLocValue.Text;
            }

            // The new bar is stored in the field but never added to Children, so the bar on screen
            // stays the one given to the constructor.
            SearchBar = new HHHeaderSearchBar(IsSum ? (HHHeaderSearchBarViewModel)SumModel.ShippingTagSearchViewModel : (HHHeaderSearchBarViewModel)DetModel.ShippingTagSearchViewModel, true);
        }
    }
}
