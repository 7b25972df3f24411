/*
 * Drives a handheld page where a scanned tag is looked up in a physical count and shown in a list,
 * newest first. The constructor seeds an observable list from the caller's tags and wires up the
 * sublocation entry, the scan entry, the Go button and list taps. Each of these paths ends in
 * TagsOperation, which reads the scan entry text and queries products, physical counts, tags and
 * locations. It clears earlier counts for that tag and then inserts one row per count. List
 * changes select the first row and refresh the status bar counter, which exists only once
 * GetControlTemplate has run. Handlers first check SessionManager.IsOK, and most clear the view
 * model's busy flag when done.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Network;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Picking.Resources;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        /// <summary>
        /// Rows shown in TagsList; its CollectionChanged handler keeps the first row selected and
        /// the footer count current.
        /// </summary>
        private ObservableCollection<BatchPhysicalCountTagsProducts> Tags { get; set; }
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
            InitializeComponent();
            model = new BatchPhysicalCountListedTagsViewModel(PC, loc, PCoption, subLoc);
            // Setting BindingContext runs OnBindingContextChanged, which fills the sublocation
            // entry from the model's LastSubLoc.
            BindingContext = model;

            Loc = loc;
            PCNum = PC;
            PCitem = item;
            PCViewModel = PCModel;
            SubLoc = subLoc;
            option = PCoption;
            // The caller's list is copied into an ObservableCollection so later inserts and
            // removals reach the list view.
            Tags = new ObservableCollection<BatchPhysicalCountTagsProducts>(tags);

            TagsList.ItemTapped += TagsList_ItemTapped;
            TagsList.ItemsSource = Tags;
            // Subscribed after the collection is built with its initial rows, so those rows raise
            // no event.
            Tags.CollectionChanged += OnCollectionChanged;

            entrySubLocValue.Keyboard = Keyboard.Text;
            entrySubLocValue.Entry.Completed += EntrySubLocValue_Completed;
            entryScanTag.Entry.Completed += EntryScanTag_Completed;
            GoButton.Clicked += GoButton_Clicked;
        }

        protected override async void OnAppearing()
        {
            // Waits 200 ms before focusing the sublocation entry and clearing the busy flag;
            // base.OnAppearing runs only after that await.
            await Task.Delay(200);
            entrySubLocValue.Focus();
            ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
            base.OnAppearing();
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Rows are inserted at index 0, so after a scan this selects the newest row; on an
            // empty list the selection becomes null.
            TagsList.SelectedItem = TagsList.ItemsSource?.Cast<object>().FirstOrDefault();
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
        }

        private async void TagsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listItem = ((BatchPhysicalCountTagsProducts)(((Xamarin.Forms.ItemTappedEventArgs)(e)).Item));
            // The lookup uses the scan entry text, not the tapped row; the selection is cleared
            // once the lookup returns.
            await TagsOperation();
            TagsList.SelectedItem = null;
        }

        private async void EntrySubLocValue_Completed(object sender, EventArgs eArgs)
        {
            var isOK = await SessionManager.IsOK();
            if (isOK)
            {
                // A sublocation of two or more characters is copied into the scan entry and focus
                // moves there; shorter text only clears the busy flag.
                if (entrySubLocValue.Text.Length >= 2)
                {
                    entryScanTag.Text = entrySubLocValue.Text;
                    entryScanTag.RequestFocus();
                }
                else
                {
                    ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
                }
            }
        }

        private async void EntryScanTag_Completed(object sender, EventArgs e)
        {
            var isOK = await SessionManager.IsOK();
            if (isOK)
            {
                // Any exception from the lookup is swallowed, and the busy flag is cleared in
                // finally either way.
                try
                {
                    // Length picks the path: more than three characters, e.g. "12345", is looked
                    // up; exactly two shows TagNotFound and clears the entry; empty just clears;
                    // one or three characters, e.g. "ABC", does nothing.
                    if (entryScanTag.Text.Length > 3)
                    {
                        await TagsOperation();
                    }
                    else if (entryScanTag.Text.Length < 3 && entryScanTag.Text.Length > 1)
                    {
                        AppToast.MakeText(LocalText.getString(LocalText.TagNotFound));
                        entryScanTag.Text = "";
                    }
                    else if (entryScanTag.Text.Length == 0)
                    {
                        entryScanTag.Text = "";
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
                }
            }
            else
            {
                ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
            }
        }

        private async void GoButton_Clicked(object sender, EventArgs e)
        {
            var isOK = await SessionManager.IsOK();
            if (isOK)
            {
                // More than one character reuses the scan entry's Completed handler, so its length
                // rules still apply: "ABC" passes here but does nothing there. That handler is
                // async void, so this call returns before the lookup finishes.
                if (entryScanTag.Text.Length > 1)
                {
                    entryScanTag.RequestFocus();
                    EntryScanTag_Completed(this, EventArgs.Empty);
                }
                else if (entryScanTag.Text.Length <= 1)
                {
                    entryScanTag.RequestFocus();
                    AppToast.MakeText(LocalText.getString(LocalText.TagMustBeScanned));
                    ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
                }
            }
            else
            {
                ((HHStatusBarContentPageViewModel)BindingContext).IsBusy = false;
            }
        }

        /// <summary>
        /// Looks up the scan entry text as a tag in the current physical count and adds a list row
        /// for each count record found. It reports TagNotFound when no count matches.
        /// </summary>
        private async Task TagsOperation()
        {
            var listItem = entryScanTag.Text;
            var isOK = await SessionManager.IsOK();
            if (isOK)
            {
                // Non-numeric text such as "A12" leaves key at 0, while the raw text is still used
                // for the tag-specific count lookup.
                long key = 0;
                try
                {
                    key = long.Parse(listItem);
                }
                catch
                {
                    //not a number
                }
                var addedRecord = new List<BatchPhysicalCountTagsProducts>();
                var product = await ProductsOperation.GetAllProducts();
                // Products whose ID equals the scanned number; this query is deferred and
                // re-evaluated at each use below.
                var listProd = product.Where(a => a.ProductID == key);
                var count = new List<PhysicalCount>();
                // With a page location, counts are queried by count number, location, option and
                // key. With neither a view-model location nor a sublocation, every count for the
                // scanned text is fetched and kept only if it belongs to this count number. Any
                // other combination leaves the list empty and ends in TagNotFound.
                if (Loc != null && Loc != "")
                {
                    count = await PhysicalCountOperation.GetPhysicalCountsByInfo(int.Parse(PCViewModel.PCNumber), Loc, option, key);
                }
                else if ((PCViewModel.Location == null || PCViewModel.Location == "") && (SubLoc == null || SubLoc == ""))
                {
                    count = (await PhysicalCountOperation.GetPhysicalCountsFromSpecificTag(listItem)).Where(a => a.PhysicalCount1 == int.Parse(PCViewModel.PCNumber)).ToList();
                }
                if (count.Count > 0)
                {
                    var tag = await TagOperation.GetTagsByID(key);
                    // Earlier counts recorded for this tag are removed once per scan, before any
                    // row is built.
                    var deleteTag = await PhysicalCountOperation.RemovePreviousCountsFromTheSameTag(tag);
                    foreach (var item in count)
                    {
                        var location = await LocationsOperation.GetAllLocations();
                        // The location name is taken from the full location list, which is
                        // reloaded for every count record.
                        var locName = location.Where(a => a.LocationID == item.LocationID).FirstOrDefault().LocationName;

                        if (listProd.Count() > 0)
                        {
                            bool isValid = false;
                            BatchPhysicalCountTagsProducts dummy = null;
                            Product matchedProd = null;
                            // isValid turns true if any matching product equals the count's
                            // product or primary product, while matchedProd ends as the last
                            // product in the list.
                            foreach (var prod in listProd)
                            {
                                if (item.ProductID == prod.ProductID || item.PrimaryProductID == prod.ProductID)
                                {
                                    isValid = true;
                                }
                                matchedProd = prod;
                            }

                            if (isValid)
                            {

                                addedRecord = new List<BatchPhysicalCountTagsProducts>();
                                // SubLoc depends on the sublocation ID. With no ID it is the
                                // primary tag ID when that tag is Approved, and empty otherwise;
                                // with an ID it is the count's tag number. IsPrimaryTag is true
                                // only when there is a primary product and no product.
                                addedRecord.Add(new BatchPhysicalCountTagsProducts()
                                {
                                    TagNumber = item.TagNumber.ToString(),
                                    Loc = locName.ToString(),
                                    SubLoc = item.SublocationID == null ? item.PrimaryTag.TagStatusID == TagStatus.Approved ? item.PrimaryTagID.ToString() : "" : item.TagNumber.ToString(),
                                    IsPrimaryTag = item.PrimaryProductID != null && item.ProductID == null ? true : false,
                                    Product = matchedProd,
                                });
                            }
                            else
                            {
                                AppToast.MakeText(LocalText.getString(LocalText.TagNotFound));
                                entryScanTag.Text = "";
                            }
                        }
                        else
                        {
                            addedRecord = new List<BatchPhysicalCountTagsProducts>();
                            // With no product matching the key, a primary-tag count shows the
                            // scanned text as its tag number when the page has no location, and
                            // the location string otherwise.
                            addedRecord.Add(new BatchPhysicalCountTagsProducts()
                            {
                                TagNumber = item.IsPrimaryTag == false ? item.TagNumber.ToString() : string.IsNullOrEmpty(Loc) ? listItem : Loc.ToString(),
                                Loc = locName.ToString(),
                                SubLoc = item.SublocationID == null ? item.PrimaryTag.TagStatusID == TagStatus.Approved ? item.PrimaryTagID.ToString() : "" : item.TagNumber.ToString(),
                                IsPrimaryTag = item.IsPrimaryTag
                            });
                        }


                        if (addedRecord != null && addedRecord.Count > 0)
                        {
                            // A row is treated as the same when SubLoc matches and product codes
                            // match, with a missing product compared as an empty code. For
                            // example, an existing row with SubLoc "500" and no product is removed
                            // before a new such row is inserted at the top. The Insert raises
                            // CollectionChanged, which reselects the first row.
                            var sameTag = Tags.Where(a => a.SubLoc == addedRecord[0].SubLoc && (a.Product == null ? "" : a.Product.ProductCode.Substring(0)) == (addedRecord[0].Product == null ? "" : addedRecord[0].Product.ProductCode.Substring(0))).ToList();
                            if (sameTag.Count > 0)
                            {
                                Tags.Remove(sameTag[0]);
                            }
                            Tags.Insert(0, addedRecord[0]);
                            entryScanTag.Text = string.Empty;

                            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
                        }
                        else
                        {
                            AppToast.MakeText(LocalText.getString(LocalText.TagNotFound));
                            entryScanTag.Text = "";
                        }
                    }

                    entryScanTag.RequestFocus();
                }
                else
                {
                    // No counts found: the scan entry is cleared and refocused, the footer
                    // refreshed and TagNotFound shown.
                    entryScanTag.Text = string.Empty;
                    entryScanTag.RequestFocus();
                    statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
                    AppToast.MakeText(LocalText.getString(LocalText.TagNotFound));
                }
            }
        }

        private void UpdateModel()
        {
            // The new model takes its location from the count view model rather than from Loc.
            // Replacing BindingContext resets the sublocation entry through
            // OnBindingContextChanged.
            BindingContext = new BatchPhysicalCountListedTagsViewModel(int.Parse(PCViewModel.PCNumber), PCViewModel.Location, option, SubLoc);
            entryScanTag.Text = string.Empty;
            entryScanTag.RequestFocus();
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
        }

        protected override HHStatusBarContentPageViewModel GetControlTemplate()
        {
            // The counter bar is kept so list changes can update its footer; until this runs,
            // statusBar is null and footer updates are skipped.
            statusBar = new CounterStatusBar();
            return statusBar;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Runs on each BindingContext assignment, including the constructor's, so the
            // sublocation entry shows the current model's LastSubLoc.
            entrySubLocValue.Text = (BindingContext as BatchPhysicalCountListedTagsViewModel).LastSubLoc;
        }
    }
}
