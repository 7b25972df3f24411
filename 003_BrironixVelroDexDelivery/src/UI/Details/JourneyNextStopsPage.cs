using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyNextStopsPage : ReorderStopPage, IVelroDexTabbedItem
    {
        private JourneyNextStopsPage()
        {
            InitializeComponent();

            Title = DeliveryApp.Instance.JourneyNaming + " stops";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public JourneyNextStopsPage(MobileJourneyHeader header) : this()
        {
            // Stops already arrived at are excluded; a null trip leaves DataContext null, which
            // the checks below treat as no stops.
            DataContext = header.GetTrip()?.Where(w => !w.HasArrived).ToList();

            // Transactions buttons event handler
            backButton.Clicked += OnBackButtonClicked;
            reorderButton.Clicked += OnReorderButtonClicked;
            saveButton.Clicked += OnSaveButtonClicked;
            detailsButton.Clicked += OnDetailsButtonClicked;

            // Check the network condition
            Connectivity.ConnectivityChanged += OnConnectivityConnectivityChanged;

            // True only when there is at least one stop and the first remaining stop is not a
            // return-to-branch stop; it gates re-ordering and saving.
            var returnToBranch = DataContext?.Any() == true && !DataContext.First().ReturnToBranch;

            // Details needs at least one stop to select.
            detailsButton.IsEnabled = DataContext?.Any() ?? false;
            // Re-ordering needs both network availability and a connected session; the
            // connectivity handler re-evaluates this whenever the network changes.
            reorderButton.IsEnabled = returnToBranch && DeliveryApp.Instance.JourneyAwareContext.IsNetworkAvailable && Session.IsConnected;
            saveButton.IsEnabled = returnToBranch;            
        }

        private void OnConnectivityConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var returnToBranch = DataContext?.Any() == true && !DataContext.First().ReturnToBranch;
            // Same rule as in the constructor, recomputed here because connectivity can change
            // while the page is open.
            reorderButton.IsEnabled = returnToBranch && Session.IsConnected && DeliveryApp.Instance.JourneyAwareContext.IsNetworkAvailable;
        }

        /// <summary>
        /// Icon for the navigation tab.
        /// </summary>
        public string IconTab => DeliveryApp.Instance.Resources["fa-list-ul"].ToString();

        /// <summary>
        /// Title for the navigation tab.
        /// </summary>
        public string TitleTab => Title;

        /// <summary>
        /// Datasource for the stop view
        /// </summary>
        public IEnumerable<MobileJourneyStop> DataContext { get; set; }

        /// <summary>
        /// Event raising at page appearing
        /// </summary>
        protected override void OnAppearing()
        {
            // Load stop which is StopToUpdate (this only happen when a stop in on process and return to it by code or user)
            IEnumerable<MobileJourneyStop> items;
            // A non-empty StopsToUpdate means the driver already re-ordered or changed stops, so
            // that pending list is shown instead of the original DataContext.
            if (StopsToUpdate?.Any() ?? false)
            {
                // Prevent the return trip appear twice
                var returnTo = DataContext.Where(w => w.ReturnToBranch).FirstOrDefault();
                // The Contains check keeps the return stop from being added again each time the
                // page reappears while changes are pending.
                if (returnTo != null && !StopsToUpdate.Contains(returnTo))
                {
                    StopsToUpdate.Add(returnTo);
                }

                items = StopsToUpdate;
            }
            else
            {
                items = DataContext;
            }

            // Assign data context
            AssignToListView(pendingStopsList, items);

            // Default behavior
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // On disappear disable the drag sort if it is enabled
            if (pendingStopsList.EnableSort)
            {
                // Calling the re-order handler while sorting is on toggles sorting off and
                // re-enables the details and save buttons, so the page never stays in drag mode
                // after it is left.
                OnReorderButtonClicked(this, EventArgs.Empty);
            }

            // Default behavior
            base.OnDisappearing();
        }

        /// <summary>
        /// handles the details button
        /// </summary>
        private async void OnDetailsButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is cast directly, so the selected item is expected to be a
                // MobileJourneyStop.
                var page = new JourneyTransactionsPage((MobileJourneyStop) pendingStopsList.SelectedItem);
                await PushOnNavigation(page);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        private async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Update status of the transaction
                await DeliveryApp.Instance.JourneyAwareContext.UpdateTransactionStatus(TransactionsToUpdate());

                // Update the order of the stops
                await DeliveryApp.Instance.JourneyAwareContext.UpdateStopsOrder(StopsToUpdate);

                // Back to the start stop
                await PopOnNavigation();
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        private async void OnReorderButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // The same button both starts and ends drag sorting, so the state is flipped
                // rather than set.
                pendingStopsList.EnableSort = !pendingStopsList.EnableSort;
                // Details and save stay disabled while sorting, so neither acts on a list that is
                // mid-reorder.
                detailsButton.IsEnabled = !pendingStopsList.EnableSort;
                saveButton.IsEnabled = !pendingStopsList.EnableSort;

                // The label shows what the next press does: "OK" confirms the new order.
                reorderButton.Text = pendingStopsList.EnableSort ? "OK" : "Re-order";
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            await Back();
        }

        /// <summary>
        /// This is public so the unsaved-changes prompt also applies when leaving by means other
        /// than the back button.
        /// </summary>
        public async Task Back()
        {
            try
            {
                // If there is changes alert user about
                if (StopsToUpdate?.Any() == true ||
                    TransactionsToUpdate()?.Any() == true)
                {
                    // Saving happens only on "Yes"; on "No" the pending changes are dropped when
                    // the page is popped.
                    if (await Alert.DisplayAlertPrompt("Unsaved Changes", "There are unsaved changes. Do you want to save them before exiting?", "Yes", "No"))
                    {
                        // Update status of the transaction and the order of the stops before leaving
                        await DeliveryApp.Instance.JourneyAwareContext.UpdateTransactionStatus(TransactionsToUpdate());
                        await DeliveryApp.Instance.JourneyAwareContext.UpdateStopsOrder(StopsToUpdate);
                    }
                }

                // Back to the start stop
                await PopOnNavigation();
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
    }
}
