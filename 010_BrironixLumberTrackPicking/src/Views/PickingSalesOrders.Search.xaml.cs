/*
 * Looks up a sales order and its shipment from scanned or typed text, or from a tapped list row,
 * and opens the order details page for it. Every entry path ends in SearchValue. SearchValue takes
 * the two numbers from a 16-character entry, or else from the OrderNum and ShpNum members. It then
 * picks a summary or a detailed view model according to the session's IsPickingSummary setting.
 * The chosen model fetches the details from the server. Network failures and server errors become
 * alerts, while success pushes PickingSalesOrderDetails and plays the success sound.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Picking.Model;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Common.UI;

namespace Brironix.LumberTrack.Picking.Views
{
	public partial class PickingSalesOrders : Common.UI.Controls.HHStatusBarContentPage
	{
		/// <summary>
		/// Replaced on each non-summary search and handed to the details page it opens.
		/// </summary>
		private PickingOrderDetailsViewModel OrdDetailsModel;

		private void SetOrdNumFocus()
		{
			OrdNumValue.Entry.Focus();
		}

		private async void OnSearchClicked(object sender, EventArgs e)
		{
			// SearchValue sets and clears the processing state itself, so this outer pair only
			// widens the bracket to cover the whole handler.
			await SetProcessingAsync(true);	
			await SearchValue();
			await SetProcessingAsync(false);
		}

		protected async Task SearchValue()
		{
			await SetProcessingAsync(true);
			var ordnum = string.Empty;
			var shpnum = string.Empty;
			var orderAndShip = this.OrdNumValue.Text;
			double OrderNum = 0.0;
			double ShpNum = 0.0;

			// A 16-character entry holds two 8-character numeric halves, shipment first and order
			// second, that are split here; any other length falls back to the numbers stored by a
			// list tap or manual entry.
			if (orderAndShip.Length == 16)
			{
				ordnum = orderAndShip.Substring(0, 8);
				if (!String.IsNullOrEmpty(ordnum))
				{
					ShpNum = Convert.ToDouble(ordnum);
				}
				shpnum = orderAndShip.Substring(8, 8);
				if (!String.IsNullOrEmpty(shpnum))
				{
					OrderNum = Convert.ToDouble(shpnum);
				}
			}
			else
			{
				OrderNum = this.OrderNum;
				ShpNum = this.ShpNum;
			}
			// Any casing of "yes" selects the grouped summary view; every other value uses the
			// flat detail list.
			if (session.IsPickingSummary.ToUpper() == "YES")
			{
				IsSummaryView = true;
				SumViewMod = new PickingOrderDetailsSummaryViewModel(OrderNum, ShpNum);
				SumViewMod.OrdNum = OrderNum;
				SumViewMod.ShpNum = ShpNum;
				// The server request is awaited without blocking the calling thread.
				var ItemsGroupedSum = await SumViewMod.GetOrdDetailsSum();
				// The first group's first item supplies the shipment number. An order searched
				// without a shipment (ShpNum 0) is then queried again below with the shipment the
				// server returned.
				if (ItemsGroupedSum?.Count > 0)
				{
					var shpnum1 = ItemsGroupedSum.FirstOrDefault().FirstOrDefault().shpNum;
					ShpNum = shpnum1;
				}
				if (ShpNum > 0)
				{
					SumViewMod = null;
					SumViewMod = new PickingOrderDetailsSummaryViewModel(OrderNum, ShpNum);
					SumViewMod.OrdNum = OrderNum;
					SumViewMod.ShpNum = ShpNum;
				}
				if ((await SumViewMod.GetOrdDetailsSum()) != null)
					SumViewMod.ItemsGrouped = await SumViewMod.GetOrdDetailsSum();
			}
			else
			{
				IsSummaryView = false;
				OrdDetailsModel = new PickingOrderDetailsViewModel();
				OrdDetailsModel.OrdNum = OrderNum;
				OrdDetailsModel.ShpNum = ShpNum;
			}
			if (!IsSummaryView)
			{
				OrdDetailsModel.RootItem = await OrdDetailsModel.GetOrdDetails();
				if (OrdDetailsModel.HasNetworkIssues)
				{
					await MessageBox.Alert(OrdDetailsModel.ServerResponseErrorMessage);
				}
				else if (OrdDetailsModel.RootItem.errors.Any())
				{
					await MessageBox.Alert(OrdDetailsModel.RootItem.errors.FirstOrDefault()._errorMsg);
				}
				else
				{
					// Items whose protype is "FA" in any casing are left out of the list shown on
					// the details page.
					var items = OrdDetailsModel.RootItem.SalesOrders.OrderItem.Where(x => x.protype.ToUpper() != "FA");
					if (items != null)
						OrdDetailsModel.OrderDetailsList = new ObservableCollection<OrderItem>(items);
					else
						OrdDetailsModel.OrderDetailsList = new ObservableCollection<OrderItem>(OrdDetailsModel.RootItem.SalesOrders.OrderItem);
					var ordDetailsPg = new PickingSalesOrderDetails(OrdDetailsModel);
					await Navigation.PushAsync(ordDetailsPg);
					SoundPlayer.PlaySuccess();
				}
			}
			else
			{
				if (SumViewMod.HasNetworkIssues)
				{
					await MessageBox.Alert(SumViewMod.ServerResponseErrorMessage);
				}
				else if (SumViewMod.RootItemSum.errors.Any())
				{
					await MessageBox.Alert(SumViewMod.RootItemSum.errors.FirstOrDefault()._errorMsg);
				}
				else
				{
					// A null result and an empty group list produce the same alert.
					if (SumViewMod.ItemsGrouped == null)
					{
						await MessageBox.Alert("No order details are available for Order Num: " + SumViewMod.OrdNum + ".");
					}
					else if (SumViewMod.ItemsGrouped.Count == 0)
					{
						await MessageBox.Alert("No order details are available for Order Num: " + SumViewMod.OrdNum + ".");
					}
					else
					{
						var ordDetailsSummaryPg = new PickingSalesOrderDetails(SumViewMod);
						await Navigation.PushAsync(ordDetailsSummaryPg);
						SoundPlayer.PlaySuccess();
					}
				}
			}
			await SetProcessingAsync(false);
		}

		protected async void OnSalesOrderListItemClicked(object sender, ItemTappedEventArgs e)
		{
			// The cast throws InvalidCastException if the tapped item is not an OrderHeader.
			var salesOrders = (Model.JSON.SalesOrdersShipmentHeader.OrderHeader)e.Item;
			this.OrderNum = salesOrders.ordnum;
			this.ShpNum = salesOrders.shpNum;
			// SearchValue still uses the entry text when it is 16 characters long, so a scan left
			// in the entry overrides the tapped numbers.
			await SearchValue();
		}

		protected async Task InitializeValueEntryAsync()
		{
			await SetProcessingAsync(true);
			// An empty entry shows an alert and skips the search.
			if (string.IsNullOrEmpty(this.OrdNumValue.Text))
			{
				await MessageBox.Alert("Please enter a valid Order/Shp Number.");
			}
			else
			{
				// A 16-character scan is split by SearchValue; other text must parse as a number,
				// and ShpNum keeps its previous value.
				if (OrdNumValue.Text.Length != 16) OrderNum = Convert.ToDouble(OrdNumValue.Text);
				// The entry is cleared only after the search finishes, so SearchValue still sees
				// and splits the 16-character text.
				await SearchValue();
				OrdNumValue.Text = string.Empty;
			}
			await SetProcessingAsync(false);
		}
	}
}
