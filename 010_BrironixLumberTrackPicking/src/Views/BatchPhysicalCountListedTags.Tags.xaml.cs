/*
 * Lets a user add, edit and delete the tags or products on a physical count. AddExistingTag takes
 * the scanned tag and the sub-location, then runs three PCViewModel steps in turn and refreshes
 * with UpdateModel after they succeed. OnAppearing builds a fresh view model from PCNum, Loc,
 * option and SubLoc. It then shows or hides the scan inputs according to VisibleTagged. Tapping a
 * list row offers Edit or Delete, and the result depends on whether option is Tagged or NonTag.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        #region #Binding Methods

        private async Task AddExistingTag()
        {
            // When SearchViewModel is null the method does nothing and shows no message.
            if (PCViewModel.SearchViewModel != null)
            {
                // PCNumber is stored as text here and parsed back to an int for UpdateStBack.
                PCViewModel.PCNumber = PCitem.PCNumber.ToString();
                PCViewModel.Location = PCitem.Loc;
                PCViewModel.SubLoc = entrySubLocValue.Text?.ToString();
                var tagText = entryScanTag.Text?.ToString();

                if (!String.IsNullOrEmpty(tagText))
                {
                    // The server steps run in a callback queued to the main thread, so the task
                    // this method returns can finish before they do.
                    Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The steps run in order: UpdateStBack, then InsertTag, then
                            // UpdateSubLocTag. Each one runs only when the one before it returned
                            // true. This call takes model.Location, not PCViewModel.Location.
                            if (await PCViewModel.UpdateStBack(model.Location, int.Parse(PCViewModel.PCNumber)))
                            {
                                // A false from InsertTag is reported as a duplicate tag. A false
                                // from UpdateSubLocTag shows no message at all.
                                if (PCViewModel.InsertTag(tagText, PCViewModel.SubLoc).Result)
                                {
                                    if (PCViewModel.UpdateSubLocTag(PCViewModel.SubLoc, tagText).Result)
                                    {
                                        // IsProcessing stays true while the success alert is shown
                                        // and the list is refreshed.
                                        IsProcessing = true;
                                        await MessageBox.Alert("Tag successfully added.", true, false, true, true);
                                        UpdateModel();
                                        IsProcessing = false;
                                    }
                                }
                                else
                                {
                                    await MessageBox.Alert("Duplicate Tag, please verify.", true, false, true, false);
                                }
                            }
                            else
                            {
                                await MessageBox.Alert("An error occurred. Please verify the Tag Number.", false, false, true, false);
                            }
                        });
                }
                else
                {
                    await MessageBox.Alert("Please enter a valid Tag Number.", false, false, true, false);
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is built each time the page appears, so the list reloads when the
            // user returns from a pushed page.
            model = new BatchPhysicalCountListedTagsViewModel(PCNum, Loc, option, SubLoc);
            BindingContext = model;

            // A null or empty ItemsSource yields false, and then no row is selected.
            if (TagsList.ItemsSource?.Cast<object>()?.Any() ?? false)
            {
                TagsList.SelectedItem = TagsList.ItemsSource.Cast<object>().First();
            }

            if (model.VisibleTagged)
            {
                entrySubLocValue.IsVisible = true;
                entrySubLocValue.Text = model.LastSubLoc;

                // After a 500 ms pause, focus is requested on the tag entry through Task.Run.
                await Task.Delay(500);
                await Task.Run(() =>
                {
                    entryScanTag.RequestFocus();
                });
            }
            else
            {
                // Outside tagged mode all three inputs are hidden, and the list can only be viewed
                // and tapped.
                entrySubLocValue.IsVisible = false;
                entryScanTag.IsVisible = false;
                GoButton.IsVisible = false;
            }

            // The footer shows the number of rows, or 0 when ItemsSource is null.
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>()?.Count() ?? 0);
        }

        private async void OnListItemTap(object sender, ItemTappedEventArgs e)
        {
            var results = await MessageBox.Show(this, "Please select an option:", true, true, "Edit", "Delete");

            // Any other result from the dialog matches no case, and nothing happens.
            switch (results)
            {

                case "Edit":
                    // When option is neither Tagged nor NonTag, Edit does nothing.
                    if (option == BatchPhysicalCountOptions.PhysicalCountOptions.Tagged)
                    {
                        ToolbarItems.Clear();
                        PCViewModel.pcOption = BatchPhysicalCountOptions.PhysicalCountOptions.Tagged;

                        try
                        {
                            var item = (BatchPhysicalCountTagsProducts)e.Item;
                            // OldTag keeps the row's original tag number while the entry field
                            // holds a copy the user can change.
                            OldTag = item.TagNumber;
                            entryScanTag.Text = OldTag;
                            entrySubLocValue.Text = item.SubLoc;
                        }
                        catch (AggregateException exc)
                        {
                            // Only an AggregateException that holds a PickingRemoteException
                            // resets the app. Any other AggregateException is caught and ignored.
                            if (exc.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                (Application.Current as ILumberTrackApp).Reset();

                        }
                    }
                    else if (option == BatchPhysicalCountOptions.PhysicalCountOptions.NonTag)
                    {
                        var item = (BatchPhysicalCountTagsProducts)e.Item;
                        PCViewModel.pcOption = BatchPhysicalCountOptions.PhysicalCountOptions.NonTag;
                        await Navigation.PushAsync(new BatchAddPhysicalCountNonTag(PCitem.PCNumber, PCitem.Loc, PCViewModel, PCitem.CountBy, false, item));
                    }

                    break;

                case "Delete":
                    var itemDelete = (BatchPhysicalCountTagsProducts)e.Item;
                    // The row being deleted is also kept in the page's item field.
                    this.item = itemDelete;

                    string typeDelete = string.Empty;
                    string description = string.Empty;

                    // NonTag rows are named by product and all other options by tag number. For
                    // example, tag T100 on count 5 gives "Do you want to delete Tag: T100 from
                    // Physical Count #: 5?".
                    if (option == BatchPhysicalCountOptions.PhysicalCountOptions.NonTag)
                    {
                        typeDelete = "Product";
                        description = itemDelete.Product;
                    }
                    else
                    {
                        typeDelete = "Tag";
                        description = itemDelete.TagNumber;
                    }

                    var confirm = await MessageBox.Show($"Do you want to delete {typeDelete}: {description} from Physical Count #: {itemDelete.PCNumber}?",
                                                                 "LumberTrack Physical Count", MessageBoxButtons.OKCancel, this);

                    if (confirm)
                    {
                        string productOrTag = string.Empty;

                        // The same choice picks the key passed to DeleteItem: the product for
                        // NonTag, otherwise the tag number.
                        if (option == BatchPhysicalCountOptions.PhysicalCountOptions.NonTag)
                        {
                            productOrTag = itemDelete.Product;
                        }
                        else
                        {
                            productOrTag = itemDelete.TagNumber;
                        }

                        var deleted = await model.DeleteItem(itemDelete.PCNumber, itemDelete.Location, productOrTag, itemDelete.InventoryAttributes, itemDelete.ProductId);
                        // MessageDelete is shown whether or not the delete worked, but the list is
                        // refreshed only when deleted is true.
                        await MessageBox.Show(model.MessageDelete, false, true);
                        if (deleted)
                        {
                            UpdateModel();
                        }
                    }

                    break;
            }
        }
        #endregion
    }
}
