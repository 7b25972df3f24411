/*
 * Shows the details of one tag number and lets the user edit or print that tag. Each time the page
 * appears, it builds a new QueryTagInfoViewModel from TagNumber and binds it. The edit and print
 * handlers first check Wi-Fi through ValidateConnectivity and then read that model. If an
 * AggregateException holds a PickingRemoteException, the app is reset. When the page goes away,
 * the inventory main screen in the navigation stack runs its search again.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model.JSON.TagInfo;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MessageBox = Brironix.LumberTrack.Common.UI.Controls.MessageBox;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QueryTagInfo : HHContentPage
	{
		#region Constructors

		private QueryTagInfoViewModel model;
		private QueryTagEditViewModel MainModel;
		private Model.Session session;
		private IDependencyCodesMasterActions codeMasterActions;
		/// <summary>
		/// Kept for all print clicks; after Call it holds the chosen printer in Actiontouse, and an
		/// empty value skips printing.
		/// </summary>
		private LocationTagPrinters listLocations = new LocationTagPrinters();
		public string TagNumber { get; set; }

		public QueryTagInfo(string tagNumber)
		{
			InitializeComponent();
			TagNumber = tagNumber;
			session = (Model.Session)((App)Application.Current).Session;
			codeMasterActions = DependencyService.Get<IDependencyCodesMasterActions>();
			printIcon.Clicked += (s, e) => CheckTagPrint();
			splitIcon.Clicked += (s, e) => SplitTagAction();
		}

		protected override async void OnAppearing()
		{
			try
			{
				base.OnAppearing();

				// The model is rebuilt each time the page appears, so the page shows whatever the
				// view model loads for TagNumber each time it is shown.
				model = new QueryTagInfoViewModel(TagNumber);

				if (string.IsNullOrEmpty(model.MarkValue))
					model.IsVisibleMark = false;
				else
					model.IsVisibleMark = true;

				BindingContext = model;
			}
			catch (AggregateException exs)
			{
				// The page is marked busy while it pops itself; the app reset comes after the pop,
				// and only when at least one inner exception is a PickingRemoteException.
				IsProcessing = true;

				var picking = exs.InnerExceptions.Where(w => w is PickingRemoteException);

				await Navigation.PopAsync(animated: true);

				if (picking.Any())
				{
					((ILumberTrackApp)App.Current).Reset();
				}

				IsProcessing = false;
				exs = null;
			}
		}

		private async void StartPrint(string printerID)
		{
			await Print(printerID);
		}

		private async Task Print(string printerid)
		{
			await MessageBox.Show(new PickingPrintTagViewModel(TagNumber, model.Loc, printerid).ResultMessage, false, true);
		}

		private async Task<bool> ValidateConnectivity()
		{
			// Returns true only when the session reports Wi-Fi; otherwise the user sees an alert
			// and the caller skips its action.
			bool bret = false;
			if (session.IsWifiConnected)
			{
				bret = true;
			}
			else
			{
				await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
			}
			return bret;
		}

		#region Events

		protected override async void OnDisappearing()
		{
			base.OnDisappearing();

			// Finds the first MainScreenInventory in the stack so that its search bar query runs
			// again once this page is gone.
			var mainPage = Navigation.NavigationStack.Where(row => row.GetType() == typeof(MainScreenInventory)).FirstOrDefault() as MainScreenInventory;
			await mainPage.CallActionQuerySearchBar();
		}

		private async void BtnEdi_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (await ValidateConnectivity())
				{
					await SetProcessingAsync(true);

					// Only the first tag of the loaded info is used, and its enableTagType is
					// passed on to the edit page.
					Tag tag = model.RootTagInfo.TagsInfo.Tag.FirstOrDefault();

					var viewMain = new QueryEditTagMain(model.TagNumber, tag.enableTagType);
					await Navigation.PushAsync(viewMain);

					await SetProcessingAsync(false);
				}
			}
			catch (AggregateException exs)
			{
				var picking = exs.InnerExceptions.Where(w => w is PickingRemoteException);

				if (picking.Any())
				{
					((ILumberTrackApp)App.Current).Reset();
				}
			}
		}

		private async void BtnPrint_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (await ValidateConnectivity())
				{
					string printerID = string.Empty;

					// With UseOldPrinter set, printing runs at once with an empty printer ID, with
					// no busy indicator and no printer lookup.
					if (session.SavedInfo.Value<bool>("UseOldPrinter"))
					{
						model.Loc = session.DefaultLocation; //3.3.3.2
						await Print(printerID);

						return;
					}

					await SetProcessingAsync(true);

					model.Loc = session.DefaultLocation; //3.3.3.2
					await this.listLocations.Call(model.Loc);

					var response = this.listLocations.Actiontouse;

					if (!string.IsNullOrEmpty(response))
					{
						await Print(response);
					}

					await SetProcessingAsync(false);
				}
			}
			catch (AggregateException exs)
			{
				// The busy state is cleared first, so a failed lookup or print does not leave the
				// page stuck in processing.
				await SetProcessingAsync(false);

				var picking = exs.InnerExceptions.Where(w => w is PickingRemoteException);

				if (picking.Any())
				{
					((ILumberTrackApp)App.Current).Reset();
				}
			}
		}

		#endregion Events

		#endregion Constructors
	}
}
