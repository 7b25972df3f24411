/*
 * Shows the stops of one journey header that have been arrived at, as a list on a tab that
 * supplies its own icon and title. The public constructor filters the stops, wires the two buttons
 * and enables details only when at least one stop qualifies. On each appearance the list is
 * refilled and a toast is shown if it is empty. Details opens the transactions page for the
 * selected stop, back pops this page, and both clear the processing state afterwards.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Brironix.VelroDex.Common;

namespace Brironix.VelroDex.Delivery.UI.Details
{
    public partial class JourneyCompletedStopsPage : VelroDexContentPageWithStatusBar, IVelroDexTabbedItem
    {
        private VelroDexDeliveryLocalDB localDB;

        public string IconTab { get { return DeliveryApp.Instance.Resources["fa-list-ol"].ToString(); } }
        public string TitleTab { get { return Title; } }

        public IEnumerable<MobileJourneyStop> DataContext { get; set; }

        /// <summary>
        /// Private so callers must pass a header; the public constructor chains here first for
        /// component setup and the title.
        /// </summary>
        private JourneyCompletedStopsPage()
        {
            InitializeComponent();
            localDB = new VelroDexDeliveryLocalDB();
            Title = DeliveryApp.Instance.JourneyNaming + " stops";
        }

        public JourneyCompletedStopsPage(MobileJourneyHeader header) : this()
        {
            // Where is lazy, so each Count call here and in OnAppearing refilters
            // header.JourneyStops.
            DataContext = header.JourneyStops.Where(w => w.HasArrived);

            this.backButton.Clicked += OnBackButtonClicked;
            this.detailsButton.Clicked += OnDetailsButtonClicked;
            detailsButton.IsEnabled = DataContext.Count() > 0;
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, so the list reflects the stops as they are now.
            completedStopsList.AssignList(DataContext);
            base.OnAppearing();

            if (DataContext.Count() == 0)
            {
				await Alert.DisplayToastMessage("There are no completed stops for this " + DeliveryApp.Instance.JourneyNaming);
			}
        }

		async void OnDetailsButtonClicked(object sender, EventArgs e)
		{
			try
            {
                var destinationPage
                    = new JourneyTransactionsPage(completedStopsList.SelectedItem as MobileJourneyStop, true);
                await this.PushOnNavigation(destinationPage);
            }
            finally
            {
                // The finally clears the processing state even when navigation throws.
                await this.SetProcessingAsync(false);
            }
		}

		async void OnBackButtonClicked(object sender, EventArgs e)
		{
			try
            {
                await this.PopOnNavigation();
            }
            finally
            {
                await this.SetProcessingAsync(false);
            }
		}
	}
}
