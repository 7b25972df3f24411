/*
 * Lists upcoming journeys sorted by planned start, lets the user pick one, then fetches that
 * journey's full header from the journey service and opens it on a JourneyHeaderPage. The
 * parameterless constructor resets the app's journey-aware context, labels the page with the
 * configured journey naming and wires the OK and Cancel buttons. The list constructor chains to it
 * before filling the list. OK looks up the selected journey by number using branches from the
 * local database, while Cancel and the back button both pop the page.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Brironix.VelroDex.Delivery.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TodaysJourneysPage : VelroDexContentPageWithStatusBar
    {
        private DeliveryApp app;
		private IJourneyService journeyService;

		public TodaysJourneysPage()
		{
			InitializeComponent();
            // A fresh context is created each time this page is built, so any earlier
            // journey-aware state is replaced.
            DeliveryApp.Instance.JourneyAwareContext = new JourneyAwareBindingContext();
            app = (DeliveryApp)DeliveryApp.Current;
            Title = string.Format("Upcoming {0} List", DeliveryApp.Instance.JourneyNaming);
            Journeylbl.Text = DeliveryApp.Instance.JourneyNaming + " number";
            journeyService = app.GetSession().GetService<IJourneyService>();
            okButton.Clicked += OnOkButtonClicked;
            cancelButton.Clicked += OnCancelButtonClicked;
        }

        public TodaysJourneysPage(IEnumerable<MobileJourneyHeader> mobileJourneys) : this()
        {
            var mobileJourneysList = mobileJourneys.ToList();
            // Sorting is ascending by planned start, so the earliest journey is selected and
            // scrolled to the top. An empty list leaves nothing selected, and OK then does
            // nothing.
            mobileJourneysList.Sort((x, y) => x.PlannedStartDateTime.CompareTo(y.PlannedStartDateTime));
            journeysList.ItemsSource = mobileJourneysList;
            journeysList.SelectedItem = mobileJourneysList.FirstOrDefault();
            journeysList.ScrollTo(journeysList.SelectedItem, ScrollToPosition.Start, false);
        }

        private async void OnOkButtonClicked(object sender, EventArgs e)
        {
            if (journeysList.SelectedItem == null)
                return;
            Processing = true;
            var journeyNumber = ((MobileJourneyHeader)journeysList.SelectedItem).JourneyNumber;
            var data = new VelroDexDeliveryLocalDB();
            // Branches are loaded by waiting on the task's result. The same list is passed to the
            // lookup and then attached to the returned header.
            var branches = data.GetBranches().Result;
            try
            {
                var journeyHeader = await journeyService.GetMobileJourneyByJourneyNumber(journeyNumber.ToString(), null, branches, DeliveryApp.Instance.ExternalDocumentName);

                journeyHeader.CollectionNaming = DeliveryApp.Instance.CollectionNaming;

                journeyHeader.AvailableBranches = branches;
                await ((DeliveryApp)DeliveryApp.Current).GetMissingBranches(journeyHeader);
                var todayJourneysPage = new JourneyHeaderPage(journeyHeader);
                await PushOnNavigation(todayJourneysPage, true);
            }
            catch (InvalidOperationException)
            {
                // Reached on InvalidOperationException. Processing is then cleared below, just as
                // after a successful navigation.
                await Alert.DisplayCustomAlert("The specified journey does not exist or has been deleted", "OK");
            }
            Processing = false;
        }

        protected virtual async void OnCancelButtonClicked(object sender, EventArgs e)
        {
            await PopOnNavigation(true);
        }

        public async override void PressBackButton()
        {
            // The back button behaves exactly like Cancel.
            this.OnCancelButtonClicked(this, EventArgs.Empty);
        }
    }
}
