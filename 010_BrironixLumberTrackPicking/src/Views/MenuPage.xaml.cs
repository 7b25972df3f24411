/*
 * Builds the side menu: binds a view model and, on a tap, closes the drawer and then opens the
 * item's external URI or creates its page and pushes it onto the detail page's navigation stack.
 */
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = Brironix.LumberTrack.Common.UI.Objects.MenuItem;

namespace Brironix.LumberTrack.Picking.Views
{
	public partial class MenuPage : HHContentPage
	{
		public MenuPage ()
		{
			InitializeComponent ();

			Title = "   ";

			BindingContext = new MenuPageViewModel ();
			listView.ItemTapped += ListView_ItemTapped;
        }

        private async void ListView_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			try
			{
				var masterPage = (MasterDetailPage)Application.Current.MainPage;
				masterPage.IsPresented = false;
				// Clearing the selection keeps the tapped row from staying highlighted.
				listView.SelectedItem = null;

				MenuItem _item = e.Item as MenuItem;
				if ((object)_item == null) return;
				// Items with a URI open outside the app and skip page creation.
				if (_item.TargetURI != null) { Device.OpenUri (_item.TargetURI); return; }
				var _page = System.Activator.CreateInstance (_item.TargetType);
				// A PickingMainClass item stops here, so nothing is pushed.
				if (_item.TargetType == typeof (PickingMainClass)) { return; }
				else
				{
					await ((NavigableElement) masterPage.Detail).Navigation.PushAsync((Page)_page);
				}
			}
			catch (System.Exception ex)
			{
				// Any exception from the cast, page creation or push shows this single
				// network-related alert.
				var alert = MessageBox.Alert("An error occurred getting the server response. Please verify your network connection.");
				await alert;
			}

		}
	}
}
