/*
 * Picks a Xamarin.Forms DataTemplate from the runtime type of the bound item: StockReceiptHeader
 * gets StockReceiptTemplate and StockTransfer gets StockTransferTemplate. Any other type,
 * including a null item, throws. An unassigned template property is returned as null.
 */
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Objects
{
	public class ReceiptTemplateSelector : DataTemplateSelector
	{
		public DataTemplate StockReceiptTemplate { get; set; }
		public DataTemplate StockTransferTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(
			object item, BindableObject container)
		{
			if (item is StockReceiptHeader)
			{
				return StockReceiptTemplate;
			}

			if (item is StockTransfer)
			{
				return StockTransferTemplate;
			}

			throw new NotImplementedException(
				"Only StockReceiptHeader or StockTransfer are allowed. Implement a new DataTemplate");
		}
	}
}
