/*
 * Shows a deduplicated list of send errors, one row per distinct entry, and closes itself when OK
 * is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Brironix.VelroDex.Common.UI;

namespace Brironix.VelroDex.Delivery.UI 
{
	public partial class SendDocsMessageLayoutPage : VelroDexContentPage
	{
		DeliveryApp app = (DeliveryApp)Xamarin.Forms.Application.Current;
		public bool HasErrors { get; private set; }

		public SendDocsMessageLayoutPage(string sendMessage, List<string> sendMessageList) : base(false)
		{
			InitializeComponent();

			HasErrors = sendMessageList.Any();

			this.Title = "Send Errors";

			okButton.Clicked += OnOkButtonClicked;

			if (sendMessageList.Count > 0)
			{
				// Each entry must hold an order number and a message separated by '|', e.g.
				// "1234|Timeout" becomes order 1234 with message " Timeout".
				var distinctList = from orderRow in sendMessageList.Distinct()
					select new { OrderNum = orderRow.Split('|')[0], ErrorMessage = " " + orderRow.Split('|')[1] };
				listViewSendMsg.ItemsSource = distinctList;
			}
		}

		private async void OnOkButtonClicked(object sender, EventArgs args)
		{
			await PopOnNavigation(true);
		}
	}
}
