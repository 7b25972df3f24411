using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        private Label pcLabelTitle, pcValuetitle, locLabelTitle, locValueTitle, labelSubLoc;
        private HHIconEntry entrySubLocValue;
        private HHScanEntry entryScanTag;
        private HHButton GoButton;
        private PickingList TagsList;
        private BatchPhysicalCountTagsProducts item;
        private BatchPhysicalCountOptions.PhysicalCountOptions option;
        private BatchPhysicalCountListedTagsViewModel model;
        private BatchPhysicalCountViewModel PCViewModel;
        private PhysicalCount PCitem;
        private int PCNum;
        string Loc, OldTag, SubLoc;
        CounterStatusBar statusBar;

        public BatchPhysicalCountListedTags(int PC, string loc, BatchPhysicalCountOptions.PhysicalCountOptions PCoption, BatchPhysicalCountViewModel PCModel, PhysicalCount item, string subLoc, List<BatchPhysicalCountTagsProducts> tags)
        {
            // Must run first: it creates TagsList, entryScanTag and GoButton, which the handlers
            // below attach to.
            InitializeComponent();
            model = new BatchPhysicalCountListedTagsViewModel(PC, loc, PCoption, subLoc);
            BindingContext = model;
            Loc = loc;
            PCNum = PC;
            PCitem = item;
            PCViewModel = PCModel;
            SubLoc = subLoc;
            option = PCoption;
            TagsList.ItemTapped += OnListItemTap;
            // Completing the scan entry and tapping Go both run AddExistingTag.
            entryScanTag.Completed += async (s, e) => await AddExistingTag();
            GoButton.Clicked += async (s, e) => await AddExistingTag();
        }

        private void EntrySubLocValue_Completed(object sender, System.EventArgs e)
        {
            // Once the sub-location is entered, focus moves on to the tag scan.
            entryScanTag.RequestFocus();
        }

        private void UpdateModel()
        {
            // A fresh view model built from the stored page fields reloads the tags and rebinds
            // the page.
            model = new BatchPhysicalCountListedTagsViewModel(PCNum, Loc, option, SubLoc);
            BindingContext = model;
            // Clears the scan entry and refocuses it for the next tag.
            entryScanTag.Text = string.Empty;
            entryScanTag.RequestFocus();
            // Counts rows after the rebind. The footer is skipped while statusBar is unset, and a
            // null ItemsSource counts as 0.
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
        }

        protected override HHStatusBarContentPageViewModel GetControlTemplate()
        {
            // Kept so UpdateModel can update the footer count.
            statusBar = new CounterStatusBar();
            return statusBar;
        }

        // Row loaders for the two templates InitializeComponent builds: tagged rows from LoadDataTemplate, non-tag rows with product and count.
        class TaggedDataTemplate
        {
            public object[] parentValues;
            public BatchPhysicalCountListedTags root;
            /// <summary>
            /// Tagged rows come from the page's own LoadDataTemplate.
            /// </summary>
            public object LoadDataTemplate() => root.LoadDataTemplate();
        }

        class NonTagDataTemplate
        {
            public object[] parentValues;
            public BatchPhysicalCountListedTags root;
            public object LoadDataTemplate()
            {
                var cell = new PickingListCell();
                var stack = new StackLayout { Padding = new Thickness(10) };
                // One label per property, stacked top to bottom in this order.
                foreach (var path in new[] { "PT", "Product", "InventoryAttributes", "Count", "SubLoc" })
                {
                    var label = new Label { Style = (Style)Application.Current.Resources["lblLargeStyle"] };
                    label.SetBinding(Label.TextProperty, new Binding(path));
                    stack.Children.Add(label);
                }
                cell.View = stack;
                return cell;
            }
        }
    }
}
