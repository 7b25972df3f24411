/*
 * Lets the user open a receiving order by tapping it in the list or by entering or scanning its
 * number. Both paths check connectivity first and show the processing indicator while they work.
 * The scan handler filters receiptOrders by the entered value, narrows receivingList to the
 * matches, and opens the order directly when exactly one matches. The isHandlingScannedValue flag
 * makes scans that arrive while one is still being handled return without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Brironix.LumberTrack.Picking.ViewModels;
using Brironix.LumberTrack.Common.UI.Behaviors;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Picking.Views
{
	public partial class ReceivingPage : HHStatusBarContentPage
	{
		async void OnReceivingOrderSelected(object sender, ItemTappedEventArgs e)
		{
			// The indicator is turned on before the connectivity check and off afterwards, even
			// when the check fails.
			await SetProcessingAsync(true);
			if (await this.ValidateConnectivity())
			{
				await GoToSelectedOrder((ReceiptHeader)e.Item);
			}
			await SetProcessingAsync(false);
		}
		async Task OnScanned(object sender, BarcodeOrCardNumberEventArgs e)
		{
			try
			{
				if (isHandlingScannedValue) { return; }

				isHandlingScannedValue = true;

				if (await this.ValidateConnectivity())
				{

					try
					{
						await SetProcessingAsync(true);

						string rptValText = string.Empty;
						string poValText = string.Empty;
						if (!string.IsNullOrEmpty(ReceiptOrdNumValue.Text))
						{
							// A 16-character value is split into two parts: "1234567887654321"
							// gives receipt "12345678" and order "87654321". A value of any other
							// length is used whole as the receipt number.
							if (ReceiptOrdNumValue.Text.Length == 16)
							{
								rptValText = ReceiptOrdNumValue.Text.Substring(0, 8);
								poValText = ReceiptOrdNumValue.Text.Substring(8, 8);
							}
							else
							{
								rptValText = ReceiptOrdNumValue.Text;
							}
							double rptVal;

							// The text must parse as a number, but the matching below compares the
							// text itself.
							if (double.TryParse(rptValText, out rptVal))
							{
								IEnumerable<ReceiptHeader> receipts = null;

								if (String.IsNullOrEmpty(poValText))
								{
									// Without an order part, the same text must equal both
									// ReceiptNum and ReceiptOrderNum.
									receipts = receiptOrders.Where(po => po.ReceiptNum.Equals(rptValText)
									                               && po.ReceiptOrderNum.Equals(rptValText));
								}
								else
								{
									receipts = receiptOrders.Where(po => po.ReceiptNum.Equals(rptValText)
								                               && po.ReceiptOrderNum.Equals(poValText));
								}

								if (receipts != null && receipts.Any())
								{
									receivingList.ItemsSource = new ObservableCollection<ReceiptHeader>(receipts);
									receivingList.SelectedItem = receipts.FirstOrDefault();
									if (receipts.Count() == 1)
									{
										await this.GoToSelectedOrder(receipts.FirstOrDefault());
									}
									else
									{
										// With several matches, the list stays narrowed and the input
										// is not cleared; the processing indicator is turned off.
										await SetProcessingAsync(false);
										return;
									}
								}
								else
								{
									await MessageBox.Alert($"Invalid PO/Receipt #");
									// When nothing matches, the full list is shown again.
									receivingList.ItemsSource = new ObservableCollection<ReceiptHeader>(receiptOrders);
								}
							}
							else
							{
								await MessageBox.Alert($"Invalid PO/Receipt #");
							}
							// Reached after a single match opens its order and after an invalid
							// number.
							this.ReceiptOrdNumValue.Text = string.Empty;
						}
						else
						{
							await MessageBox.Alert($"Please, enter a valid PO/Receipt #");
						}

						await SetProcessingAsync(false);
					}
					catch (Exception ex)
					{
						await MessageBox.Alert($"Please, verify your Network Connection.{ex.GetBaseException().Message}", false, false, true);
						return;
					}
					finally
					{
						// Runs even when the catch returns, so later scans are not blocked.
						isHandlingScannedValue = false;
					}
				}
				isHandlingScannedValue = false;
			}
			catch (Exception ex)
			{
				await MessageBox.Alert($"Please, verify your Network Connection.{ex.GetBaseException().Message}", false, false, true);
			}
		}
	}
}
