/*
 * Lets the user add a new shipment and order pair, or edit an existing one, and then returns to
 * the batch shipping page. Both entry fields end in SaveProcess, either directly or after a
 * 16-character scanned value is split into two 8-character halves. SaveProcess validates the
 * model's numbers. It then inserts or updates, depending on the edit flag set in the constructor.
 * GoBack gives the BatchShipping page on the stack a new view model before popping this page.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Pages;
using Utils = Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchShippingAddShipment : HHStatusBarContentPage , IPermissionRequest<CameraPermission>
    {
		private BatchAddShipmentViewModel model = new BatchAddShipmentViewModel();

		private bool updated;
		/// <summary>
		/// Order number as it stood when editing began; UpdateShip receives it next to the new
		/// values.
		/// </summary>
		private string oldOrder;
		BatchShippingViewModel ShipModel;
		/// <summary>
		/// Separate BatchShipping instance whose search bar and focus action ShowSearchBar pushes
		/// as a dialog.
		/// </summary>
		BatchShipping bs = new BatchShipping();

		public BatchShippingAddShipment(string ship, string order, bool isEdited, BatchShippingViewModel shipModel)
		{
			InitializeComponent();

			ShipModel = shipModel;

			updated = isEdited;

			// In edit mode the fields are prefilled and model.Enabled is cleared. oldOrder is
			// captured here, before any change.
			if (updated)
			{
				model.ShipmentNumber = ship;
				model.OrderNumber = order;
				model.Enabled = false;
				oldOrder = model.OrderNumber;
			}
			else
			{
				ShipNumberValue.Text = string.Empty;
				OrderValue.Text = string.Empty;
			}

			BindingContext = model;

			saveIcon.Clicked += OnSaveClicked;
			ShipNumberValue.Completed += OnShipNumberValueCompleted;
			OrderValue.Entry.Completed += OnOrderValueEntryCompleted;
		}

		private async void OnShipNumberValueCompleted(object sender, EventArgs e)
		{
			// Only a full 16-character value triggers a split and save from the shipment field.
			// Any other length waits for the order field or the save button.
			if (ShipNumberValue.Text != null && ShipNumberValue.Text.Length == 16)
				await SplitShipmentNumber(ShipNumberValue.Text);
		}

		async Task SplitShipmentNumber(string number)
		{
			var ordNum = string.Empty;
			var shipNum = string.Empty;

			if (number.Length == 16)
			{
				// Example: 1234567887654321 puts 12345678 into the shipment field and 87654321
				// into the order field.
				ordNum = number.Substring(0, 8);
				shipNum = number.Substring(8, 8);

				if (!string.IsNullOrEmpty(ordNum))
					ShipNumberValue.Text = ordNum;
				if (!string.IsNullOrEmpty(shipNum))
					OrderValue.Text = shipNum;

				await SaveProcess();
			}
		}

		private async void OnOrderValueEntryCompleted(object sender, EventArgs e)
		{
			// A 16-character value here is split the same way; anything else is saved as typed.
			if(OrderValue.Text != null && OrderValue.Text.Length == 16)
				await SplitShipmentNumber(OrderValue.Text);
			else
				await SaveProcess();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Queued on the main thread so the focus call runs after OnAppearing has returned.
			Device.BeginInvokeOnMainThread(() => {
				ShipNumberValue.Entry.Focus();
			});


		}

		private async Task SaveProcess()
		{
			await SetProcessingAsync(true);

			// Validation reads the model, not the entry text. A number passes only with 1 to 8 or
			// exactly 16 characters and not "0", so 12345 passes and 1234567890 is rejected.
			if (model.ShipmentNumber == "0" || string.IsNullOrEmpty(model.ShipmentNumber) || (model.ShipmentNumber.Length > 8 && model.ShipmentNumber.Length < 16) || model.ShipmentNumber.Length > 16)
				await MessageBox.Show("Please enter a valid Shipment Number.");
			else if (model.OrderNumber == "0" || string.IsNullOrEmpty(model.OrderNumber) || (model.OrderNumber.Length > 8 && model.OrderNumber.Length < 16) || model.OrderNumber.Length > 16)
				await MessageBox.Show("Please enter a valid Order Number.");
			else
			{

				if (!updated)
				{
					var success = await model.InsertShipment();

					if (success)
					{
						ShipNumberValue.Text = string.Empty;
						OrderValue.Text = string.Empty;

						await GoBack();
					}
					else
						await MessageBox.Show(model.MessageInsert);
				}
				else
				{
					// The update passes oldOrder alongside the current numbers.
					var success = await model.UpdateShip(model.OrderNumber, oldOrder, model.ShipmentNumber);

					if (success)
					{
						await MessageBox.Show(model.MessageUpdate);

						// The status is set back to W only when both numbers parse as int.
						if (int.TryParse(model.OrderNumber, out var orderNo) && int.TryParse(model.ShipmentNumber, out var shipNo))
							await ShipModel.UpdateStBack(orderNo, shipNo);
						await GoBack();
					}
					else
						await MessageBox.Show(model.MessageUpdate);
				}
			}

			// Reached after every branch above, so the processing state is cleared after failed
			// validation or a failed save too.
			await SetProcessingAsync(false);
		}

		public async Task ShowSearchBar()
		{
			// Sets the IsProcessing flag directly, unlike the SetProcessingAsync calls in
			// SaveProcess.
			IsProcessing = true;
			await PushDialogAsync(bs.searchBar, bs.actionFocus, DialogMode.Search);
			IsProcessing = false;
		}

		private async void OnSaveClicked(object sender, EventArgs e)
		{
			await SaveProcess();
		}

		private async Task GoBack()
		{
			// Needs a BatchShipping page on the navigation stack. Its binding context is replaced
			// with this new view model before this page is popped.
			BatchShippingViewModel model = new BatchShippingViewModel();

			((BatchShipping)Navigation.NavigationStack.Where(row => row.GetType() == typeof(BatchShipping)).FirstOrDefault()).BindingContext = model;
			await Navigation.PopAsync();
			
		}
	}
}
