/*
 * Shows the tags booked against one work order and location, lets the user add a tag by scanning
 * or typing it, and lets them delete a tag by tapping it and confirming. The constructor builds
 * the view model and wires the list, the Go button and the scanner entry. Both the Go button and
 * the scanner route to TagsOperation, which validates the text, inserts it through the view model
 * on a background thread, then rebuilds the binding context. The footer count lives in the status
 * bar created by GetControlTemplate, and every footer update is skipped while that field is still
 * null.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Picking.ViewModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Brironix.LumberTrack.Picking.Helper;
using Xamarin.Forms.Xaml;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using System.Collections.Specialized;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchConsumptionListedTags : HHStatusBarContentPage, IPermissionRequest<CameraPermission>
    {
        //Views/BatchConsumptionListedTags.xaml.cs
        #region Variables
        private Tags tag;
        /// <summary>
        /// Instance created in the constructor; UpdateModel replaces BindingContext but never
        /// reassigns this field, so inserts and deletes keep going through this instance.
        /// </summary>
        private BatchConsumptionListedTagsViewModel model;
        private int WONumber;
        private string Location;
        private CounterStatusBar statusBar;
        #endregion

         public BatchConsumptionListedTags(int WO, string loc, List<Tags> tags)
        {
            InitializeComponent();
            WONumber = WO;
            Location = loc;
            model = new BatchConsumptionListedTagsViewModel(WONumber, Location);
            BindingContext = model;
            TagsList.ItemTapped += TagsList_ItemTapped;
            GoButton.Clicked += GoButton_Clicked;
            entryScanTag.Entry.Completed += EntryScanTag_Completed;
            // The incoming list is copied into a new ObservableCollection, so later changes to the
            // caller's list do not reach the page; the handler attached next reacts to changes in
            // this copy.
            TagsList.ItemsSource = new ObservableCollection<Tags>(tags);
            (TagsList.ItemsSource as ObservableCollection<Tags>).CollectionChanged += OnCollectionChanged;

        }

        #region Events

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Waits half a second, then calls RequestFocus on the scan entry from a thread-pool
            // task.
            await Task.Delay(500);
            await Task.Run(() =>
            {
                entryScanTag.RequestFocus();
		    });
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
            // any is null when ItemsSource is null, and GetValueOrDefault turns that into false,
            // so the first row is selected only when the list has at least one item.
            var any = TagsList.ItemsSource?.Cast<object>().Any();
            if(any.GetValueOrDefault())
                TagsList.SelectedItem = TagsList.ItemsSource.Cast<object>().First();
		}

        private async void TagsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            tag = (Tags)e.Item;
            bool response = await MessageBox.Show("Do you want to delete Tag #: " + tag.TagNumber + " from Work Order #: " + tag.WONumber + "?" ,"LumberTrack Consumption", MessageBoxButtons.YesNo ,this);
            if (response)
            {
                // Location is passed with the null-forgiving operator, so a tag without a location
                // reaches DeleteTag as null.
                var deleted = await model.DeleteTag(tag.WONumber, tag.Location!, tag.TagNumber);
                // The view model's delete message is shown whether or not the delete succeeded.
                await MessageBox.Show(model.MessageDelete, false, true);
                if (deleted)
                {
                    // Only a successful delete rebuilds the binding context, reselects the first
                    // row and refreshes the footer count.
                    UpdateModel(tag.WONumber, tag.Location!);
                    TagsList.SelectedItem = TagsList.ItemsSource?.Cast<object>().FirstOrDefault();
                    statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
                }
            }
        }

        /// <summary>
        /// Any add or remove selects the first row again, or clears the selection when the
        /// collection is empty, and refreshes the footer count.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TagsList.SelectedItem = TagsList.ItemsSource?.Cast<object>().FirstOrDefault();
            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
        }

        private async void GoButton_Clicked(object sender, EventArgs e)
        {
            await TagsOperation();

        }

        private async void EntryScanTag_Completed(object sender, EventArgs e)
        {
            await TagsOperation();
        }

        /// <summary>
        /// Runs from both the Go button and the scanner's Completed event. The insert path only
        /// runs when the tag passes character validation, whether or not the session is connected;
        /// anything else plays the error sound and shows "Invalid Format".
        /// </summary>
        private async Task TagsOperation()
        {
            var characterValidator = new TagCharacterValidator();
            // Null entry text is validated as an empty string.
            if (characterValidator.ValidateTag(entryScanTag.Text ?? string.Empty))
            {
                // The TaskCompletionSource is completed by the success callback on the main thread,
                // or after the failure message is shown. This method then waits on it, so the wait
                // lasts until that UI work has finished.
                var tcs = new TaskCompletionSource<bool>();
                try
                {
                    // Text is read from the control here, before the background task starts.
                    var searchText = entryScanTag.Text ?? string.Empty;
                    await Task.Run(async () => {
                        if (!String.IsNullOrEmpty(searchText))
                        {
                            // Copies the page's work order and location onto the model before
                            // inserting, because UpdateStBack and the loop below read them back
                            // from the model.
                            model.WONumber = this.WONumber;
                            model.Location = this.Location;
                            var addtag = await model.InsertTag(searchText);
                            if (addtag)
                            {
                                // Runs only after a successful insert; if it returns false, the
                                // insert stays in place and a generic error is shown.
                                var response = await model.UpdateStBack(model.Location, model.WONumber);
                                if (response)
                                {
                                    // BeginInvokeOnMainThread returns at once, so the background
                                    // lambda finishes and UpdateModel can run before this block
                                    // does; awaiting tcs.Task is what holds TagsOperation until
                                    // this block completes.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await SetProcessingAsync(true);
                                        foreach (var item in model.WorkOrderList)
                                        {
                                            // Every work order in the list that matches both
                                            // location and number gets status "W".
                                            if (item.Location == model.Location && item.WONumber == model.WONumber)
                                                item.StVal = "W";
                                        }
                                        
                                        await MessageBox.Alert("Tag successfully added.", true, false, true, true);
                                        entryScanTag.Text = string.Empty;

                                        await SetProcessingAsync(false);
                                        tcs.SetResult(true);
                                    });
                                }
                                else
                                {
                                    await MessageBox.Alert("An error occurred. Please verify the Tag Number.", false, false, true, false);
                                    tcs.TrySetResult(false);
                                }
                            }
                            else
                            {
                                await MessageBox.Alert("Duplicated tag. Please verify.", false, false, true, false);
                                tcs.TrySetResult(false);
                            }
                        }
                        else
                        {
                            await MessageBox.Alert("Please enter a valid Tag Number.", false, false, true, false);
                            tcs.TrySetResult(false);
                        }
                    });
                    // Runs on every path once the background lambda returns: it rebuilds the
                    // binding context, clears the entry and refocuses it.
                    UpdateModel(WONumber, Location);
                }
                catch (Exception ex)
                {
                    // An exception from the background work or from UpdateModel is stored on the
                    // completion source, so the await below rethrows it to the event handler.
                    tcs.SetException(ex);
                }
                await tcs.Task;
            }
            else
            {
                // Text that fails validation never reaches the view model; it gets the error sound
                // and an "Invalid Format" alert.
                SoundPlayer.PlayError();
                await Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
            }

        }
        #endregion

        #region Methods
        private void UpdateModel(int wONumber, string location)
        {
            // Replaces the page's binding context with a new view model for the given work order
            // and location; the tag list is not reloaded here because its ItemsSource is set
            // directly.
            BindingContext = new BatchConsumptionListedTagsViewModel(wONumber, location);
            entryScanTag.Text = string.Empty;
            entryScanTag.RequestFocus();

            statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>().Count() ?? 0);
        }

        protected override HHStatusBarContentPageViewModel GetControlTemplate()
        {
            // Keeps a reference to the status bar it returns as the page's template, so the other
            // methods can update its footer count.
            statusBar = new CounterStatusBar();
            return statusBar;
        }
        #endregion

    }
}
