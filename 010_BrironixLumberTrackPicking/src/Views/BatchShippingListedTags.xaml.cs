/*
 * Shows the tags already on one shipment and order, lets the user delete a tag by tapping it, and
 * adds a tag that is scanned or typed in. The constructor fills the list from the tags passed in
 * and hooks the events. Pressing Go or completing the entry both lead to TagsOperation, which
 * validates the text and inserts the tag through the view model. UpdateModel then binds a new view
 * model to the page. The footer counter belongs to the CounterStatusBar made in GetControlTemplate
 * and shows the list count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchShippingListedTags : HHStatusBarContentPage
	{
		/// <summary>
		/// Built in the constructor and used for inserts and deletes; UpdateModel binds new view
		/// models, but this field keeps the first one.
		/// </summary>
		private readonly BatchShippingListedTagsViewModel model;
		private ShipmentTags item;
		private int ShipmentNumber;
		private int OrderNumber;
		/// <summary>
		/// Null until GetControlTemplate runs, hence the null-conditional calls.
		/// </summary>
		private CounterStatusBar statusBar;

		public BatchShippingListedTags(int Ship, int Order, List<ShipmentTags> tags)
		{
			model = new BatchShippingListedTagsViewModel(Ship, Order);
			InitializeComponent();
			BindingContext = model;
			ShipmentNumber = Ship;
			OrderNumber = Order;
			TagsList.ItemTapped += TagsList_ItemTapped;
			GoButton.Clicked += GoButton_Clicked;
			entryScanTag.Entry.Completed += EntryScanTag_Completed;
			// The tags are wrapped in an ObservableCollection so that adding or removing items
			// raises CollectionChanged, which resets the selection and the counter.
			TagsList.ItemsSource = new ObservableCollection<ShipmentTags>(tags);
			(TagsList.ItemsSource as ObservableCollection<ShipmentTags>).CollectionChanged +=
				OnCollectionChanged;
		}


		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Focus is requested after a 500 ms pause, then the first tag is selected if the list
			// has any.
			await Task.Delay(500);
			await Task.Run(() => { entryScanTag.RequestFocus(); });
			if (TagsList.ItemsSource?.Cast<object>()?.Any() == true)

				TagsList.SelectedItem = TagsList.ItemsSource.Cast<object>().First();
			// An empty or missing list shows 0; three tags show 3.
			statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>()?.Count() ?? 0);
		}


		private async void TagsList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Asks for confirmation first. On yes it shows the model's delete message whatever the
			// outcome, and rebuilds the model only when the delete succeeded.
			item = (ShipmentTags) e.Item;
			var confirm = await MessageBox.Show(
				$"Do you want to delete TagNumber: {item.TagNumber} from Shipment #: {item.ShipmentNumber}?",
				"LumberTrack Shipping", MessageBoxButtons.YesNo, this);
			if (confirm)
			{
				var result = await model.DeleteTag(item.ShipmentNumber, item.OrderNumber, item.TagNumber);
				await MessageBox.Show(model.MessageDelete, false, true);
				if (result) UpdateModel(item.ShipmentNumber, item.OrderNumber);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Selection moves to the first item, or to null once the list is empty.
			TagsList.SelectedItem = TagsList.ItemsSource?.Cast<object>()?.FirstOrDefault();
			statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>()?.Count() ?? 0);
		}

		private async void EntryScanTag_Completed(object sender, EventArgs e)
		{
			await TagsOperation();
		}

		private async void GoButton_Clicked(object sender, EventArgs e)
		{
			await TagsOperation();
		}

		private async Task TagsOperation()
		{
			TagCharacterValidator validator = new TagCharacterValidator();
			// A tag is processed only when its format is valid, whether or not the session is
			// connected. Every other case plays the error sound and shows "Invalid Format".
			if (validator.ValidateTag(entryScanTag.Text ?? string.Empty))
			{
				var tcs = new TaskCompletionSource<bool>();

				try
				{
					// The text is read once here and used inside the background task.
					var tag = entryScanTag.Text ?? string.Empty;
					await Task.Run(async () =>
					{
						model.ShipmentNumber = ShipmentNumber;
						model.OrderNumber = OrderNumber;
						if (!string.IsNullOrEmpty(tag))
						{
							var result = await model.InsertTag(tag);
							if (result)
							{
								// Runs only after a successful insert. If it returns true, the
								// main-thread block reloads the tags, reports success and clears
								// the entry.
								var data = await model.UpdateStBack(model.OrderNumber, model.ShipmentNumber);
								if (data)
									Device.BeginInvokeOnMainThread(async () =>
									{
										await SetProcessingAsync(true);
										await model.GetTags();
										await MessageBox.Alert(model.MessageInsertTag, true, false, true, true);

										entryScanTag.Text = string.Empty;
										tcs.SetResult(true);
										await SetProcessingAsync(false);
									});
								else
									await MessageBox.Alert("An error occurred. Please verify the Tag Number.",
										false, false, true);
							}
							else
							{
								// A false result from InsertTag is reported as a duplicate.
								await MessageBox.Alert("Duplicated tag. Please verify.", false, false);
							}
						}
						else
						{
							await MessageBox.Alert("Please enter a valid Tag Number.", false, false);
						}
					});
					// Runs once the background task ends, whatever its outcome, and can run before
					// the block posted with BeginInvokeOnMainThread.
					UpdateModel(ShipmentNumber, OrderNumber);
				}
				catch (Exception ex)
				{
					// An exception from the background work is stored in the completion source and
					// not rethrown.
					tcs.SetException(ex);
				}
			}
			else
			{
				SoundPlayer.PlayError();
				await Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
			}
		}

		private void UpdateModel(int shippmentNumber, int orderNumber)
		{
			// TagsList.ItemsSource is not replaced, so the footer count comes from the existing
			// collection.
			BindingContext = new BatchShippingListedTagsViewModel(shippmentNumber, orderNumber);
			entryScanTag.Text = string.Empty;
			entryScanTag.RequestFocus();
			statusBar?.UpdateFooter(TagsList.ItemsSource?.Cast<object>()?.Count() ?? 0);
		}


		protected override HHStatusBarContentPageViewModel GetControlTemplate()
		{
			statusBar = new CounterStatusBar();
			return statusBar;
		}
	}
}
