/*
 * Shows a journey's stops in a drag-sortable list where the driver can reorder them, open the
 * transactions of the selected stop, or start the journey. Reorder and start are enabled only
 * while the device has some network access, rechecked on every connectivity change while the page
 * is visible. Starting clears recorded stop times, sends any pending reorder, updates the
 * lowest-numbered stop and the transaction status, then returns to the root page. Backing out
 * during a reorder asks for confirmation and puts the list saved at construction back into the
 * list view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

using Brironix.VelroDex.WebServices.Interfaces;

using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Delivery.Data;
// ReSharper disable once RedundantUsingDirective.Xaml
using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.UI;

namespace Brironix.VelroDex.Delivery.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyDetailsPage : ReorderStopPage
    {
        #region Class Members

        private VelroDexDeliveryLocalDB localDB;
        /// <summary>
        /// Created fresh on each start click; the time picker's Cancelled and TimeChanged handlers
        /// complete it, and before the first click it is null so those events do nothing.
        /// </summary>
        private TaskCompletionSource<bool> completionSource;
        private IJourneyService journeyService;
        /// <summary>
        /// Holds the stop collection passed to the public constructor, so leaving mid-reorder can
        /// give it back to the list view.
        /// </summary>
        private IEnumerable<MobileJourneyStop> JourneyStopsBackUp;

        #endregion

        #region Constructors

        /// <summary>
        /// Typed view of BindingContext; the getter's cast throws if anything other than a
        /// MobileJourneyHeader is bound.
        /// </summary>
        public MobileJourneyHeader DataContext
        {
            get => (MobileJourneyHeader)BindingContext;
            set => BindingContext = value;
        }

        private void ValidateOnlineButtons()
        {
            // Only NetworkAccess.None disables the buttons; Local, ConstrainedInternet or Unknown
            // access still leave them enabled.
            reorderButton.IsEnabled = !(Connectivity.NetworkAccess == NetworkAccess.None);
            startButton.IsEnabled = !(Connectivity.NetworkAccess == NetworkAccess.None);
        }

        private JourneyDetailsPage()
        {
            InitializeComponent();

            journeyService = Session.GetService<IJourneyService>();
            Title = DeliveryApp.Instance.JourneyNaming + " Stops";

            backButton.Clicked += OnBackButtonClicked;
            detailsButton.Clicked += OnDetailsButtonClicked;
            reorderButton.Clicked += OnReorderButtonClicked;
            startButton.Clicked += OnStartButtonClicked;

            localDB = new VelroDexDeliveryLocalDB();           

            ValidateOnlineButtons();
            RegisterPickerHandlers();
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ValidateOnlineButtons();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler runs again whenever connectivity changes, so the buttons follow the
            // network state while the page is shown; a change made while it was hidden is read here.
            ValidateOnlineButtons();
            // Paired with the removal in OnDisappearing so each appearance adds the handler once
            // and a hidden page stops reacting to the static event.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        protected override void OnDisappearing()
        {
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
            base.OnDisappearing();
        }

        private void RegisterPickerHandlers()
        {

           

            timePicker.Cancelled += (sc, evc) =>
            {
                try
                {
                    // TrySetResult leaves an already completed source unchanged, so only the first
                    // Cancelled or TimeChanged after a start click decides the result.
                    completionSource?.TrySetResult(false);
                }
                catch (Exception ex)
                {
                    completionSource?.TrySetException(ex);
                }
            };

            timePicker.TimeChanged += async (st, evt) =>
            {
                try
                {
                    completionSource?.TrySetResult(true);
                }
                catch (Exception exc)
                {
                    completionSource?.TrySetException(exc);
                }
            };
        }

        /// <summary>
        /// Calls the private constructor first so the controls exist and handlers are wired before
        /// the stops are bound.
        /// </summary>
        public JourneyDetailsPage(MobileJourneyHeader mobileJourneyHeader) : this()
        {
            BindingContext = mobileJourneyHeader;

            AssignToListView(dragSortListView, mobileJourneyHeader.JourneyStops);
			JourneyStopsBackUp = mobileJourneyHeader.JourneyStops;
        }

        #endregion

        #region Async Methods

        

        private async Task StartJourneyAsync(object st, EventArgs e)
        {
            // Every stop loses its in-memory arrival and departure times before anything is sent.
            DataContext.JourneyStops.ForEach(f =>
            {
                f.ActualArrivalTime = null;
                f.ActualDepartureTime = null;
            });

            // The "== true" test treats a null StopsToUpdate the same as an empty one, so no
            // reorder call is made.
            if (StopsToUpdate?.Any() == true)
            {
                await DeliveryApp.Instance.JourneyAwareContext
                    .UpdateStopsOrder(StopsToUpdate, OriginalStops);
            }

            // The start stop is chosen by display number, not list position; with numbers 3, 1 and
            // 2 the stop numbered 1 is picked.
            MobileJourneyStop firstStop = DataContext.JourneyStops.OrderBy(s => s.DisplayStopNumber).FirstOrDefault();
            
            if (firstStop == null)
            {
                await Alert.DisplayToastMessage("There are no stops pending to complete");
                await Navigation.PopToRootAsync();
                return;
            }

            MobileJourneyLine currentFirstLine = DataContext.JourneyDetails.FirstOrDefault(d => d.JourneyStopID == firstStop.JourneyStopID);
            // The journey line with the same JourneyStopID as the first stop has its local
            // database times cleared too.
            currentFirstLine.ActualArrivalForLocalDB = null;
            currentFirstLine.ActualDepartureForLocalDB = null;

            await DeliveryApp.Instance.JourneyAwareContext
                .UpdateStop(DataContext.JourneyNumber.ToString(), firstStop, true);

            await DeliveryApp.Instance.JourneyAwareContext.UpdateTransactionStatus(TransactionsToUpdate());

            await Navigation.PopToRootAsync();
        }

        private async void OnStartButtonClicked(object sender, EventArgs e)
        {
            completionSource = new TaskCompletionSource<bool>();

            try
            {
                await StartJourneyAsync(null, e);
            }
			finally 
			{
				await SetProcessingAsync(false);
			}
        }

        public override async void PressBackButton()
        {
            try
            {
                // Confirmation is asked only while sorting is on; choosing Cancel returns and
                // keeps the unsaved order, though the finally block still runs.
                if (dragSortListView.EnableSort && !await DisplayAlert("Exit?", "Are you sure you want to leave without saving your changes?", "OK", "Cancel"))
                    return;

                // Gives the stored collection back to the list view and turns sorting off, so
                // leaving drops any drag made on the page.
                dragSortListView.AssignList(JourneyStopsBackUp);
                dragSortListView.EnableSort = false;

                base.PressBackButton();
            }
			finally { 
				await SetProcessingAsync(false);
			}
		}

        #endregion

        #region Event Handlers
        private async void OnReorderButtonClicked(object sender, EventArgs e)
        {
            try { 
                // Each click flips sorting; while it is on, details and start are disabled and the
                // button reads "Accept", and the next click turns sorting off again.
                dragSortListView.EnableSort = !dragSortListView.EnableSort;

                detailsButton.IsEnabled = !dragSortListView.EnableSort;
                startButton.IsEnabled = !dragSortListView.EnableSort;

                reorderButton.Text = dragSortListView.EnableSort ? "Accept" : "Re-order";
            }
			finally 
			{
				await SetProcessingAsync(false);
			}
        }

        private async void OnDetailsButtonClicked(object sender, EventArgs e)
        {
            try { 
                // The transactions page is built from whichever stop is currently selected in the
                // list.
                JourneyTransactionsPage journeyTransactionsPage = new JourneyTransactionsPage((MobileJourneyStop)dragSortListView.SelectedItem);
                await PushOnNavigation(journeyTransactionsPage);
            }
			finally 
			{
				// Runs even when creating or pushing the page throws, so the processing state is
				// always set back to false.
				await SetProcessingAsync(false);
			}
        }

        private void OnDragFinished(object sender, EventArgs e)
        {
        }

        private void OnDraggedStarted(object sender, EventArgs e)
        {
        }

        private void OnDropped(object sender, EventArgs e)
        {
        }

        private void OnBackButtonClicked(object sender, EventArgs e)
        {
            PressBackButton();
        }

        #endregion
    }
}
