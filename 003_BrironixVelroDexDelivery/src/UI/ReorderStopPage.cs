/*
 * Lets the user drag a journey's stops into a new order and works out which stops and transactions
 * changed. AssignToListView must run before the page appears: it snapshots the stops and each
 * transaction's enabled flag, hands the stops to the drag-sort list and subscribes to its events.
 * Switching sorting off renumbers the stops in list order and fills StopsToUpdate, while
 * TransactionsToUpdate compares current flags with the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;

using Xamarin.Forms;

namespace Brironix.VelroDex.Delivery.UI
{
	public class ReorderStopPage : VelroDexContentPageWithStatusBar
	{
		protected ObservableCollection<MobileJourneyStop> OriginalStops{ get; private set; }

		protected internal ObservableCollection<MobileJourneyStop> StopsToUpdate { get; private set; }

		private VelroDexDragSortListView listView;

		/// <summary>
		/// Pairs each transaction primary key with its IsEnabled from the first assignment only, so
		/// later comparisons are always against that first state.
		/// </summary>
		private List<KeyValuePair<string,bool>> originalTransactionStatus = null;

		/// <summary>
		/// Yields transactions of the stops now in the list whose IsEnabled differs from the
		/// snapshot under the same key, e.g. key A recorded true and now false.
		/// </summary>
		protected internal IEnumerable<MobileJourneyStopTransaction> TransactionsToUpdate ()
		{
			return ((ListView)listView).ItemsSource.Cast<MobileJourneyStop> ().SelectMany (s => s.Transactions)
			                           .Where (c => originalTransactionStatus.Any (o => o.Key == c.PrimaryKey && o.Value != c.IsEnabled));
		}

		public void AssignToListView (VelroDexDragSortListView listView, IEnumerable<MobileJourneyStop> stops)
		{
			OriginalStops = stops != null ? new ObservableCollection<MobileJourneyStop> (stops) : new ObservableCollection<MobileJourneyStop> ();
			if (originalTransactionStatus == null) {
				var query = from MobileJourneyStop s in OriginalStops
				            from MobileJourneyStopTransaction o in s.Transactions
				            select new {o.PrimaryKey, o.IsEnabled};
				originalTransactionStatus = query.AsEnumerable().Select(q=> new KeyValuePair<string, bool>(q.PrimaryKey, q.IsEnabled)).ToList();
			}
			this.listView = listView;
			this.listView.AssignList (stops, true);
			this.listView.EnableSortFlagChanged += OnEnableSortFlagChanged;
			this.listView.OnDragStarted += OnDragStarted;
			this.listView.OnDragFinished += OnDrgFinished;
			this.listView.OnDropped += OnDropped;
		}

		/// <summary>
		/// Pulses the list to 110% and back in two 60 ms steps; an InvalidOperationException during
		/// the animation sets this page's Scale to 1.0.
		/// </summary>
		private async void OnDropped (object sender, EventArgs e)
		{
			try {
				await listView.ScaleTo (1.1, 60);
				await listView.ScaleTo (1.0, 60);
			} catch (InvalidOperationException) {
				this.Scale = 1.0;
			}
		}

		private void OnDrgFinished (object sender, EventArgs e)
		{
		}

		private async void OnDragStarted (object sender, EventArgs e)
		{
			try {
				await listView.ScaleTo (1.1, 60);
				await listView.ScaleTo (1.0, 60);
			} catch (InvalidOperationException) {
				this.Scale = 1.0;
			}
		}

		private void OnEnableSortFlagChanged (object sender, DataChangeEventArgs<bool> e)
		{
			// Runs only when sorting is switched off and walks the stops in their current list
			// order, expecting consecutive numbers from the smallest, e.g. displayed 5,3,4 get
			// NewStopNumber 3,4,5.
			if (!e.NewValue) {
				var stops = listView.ItemsSource.Cast<MobileJourneyStop> ();
				var minStopNumber = stops.Min (s => s.DisplayStopNumber);
				foreach (var s in stops) {
					if(s.DisplayStopNumber != minStopNumber)
					{
						s.NewStopNumber = minStopNumber;
					}
					minStopNumber++;
				}
				minStopNumber = stops.Min (s => s.DisplayStopNumber);
				// A stop whose number no longer equals its original position plus the minimum
				// counts as changed; StopsToUpdate is replaced only when at least one exists and
				// otherwise keeps its earlier value.
				var newStops = stops.Where (c => c.DisplayStopNumber != OriginalStops.IndexOf (c) + minStopNumber);
				if (newStops != null && newStops.Any ()) {
					StopsToUpdate = new ObservableCollection<MobileJourneyStop> (newStops);
				}
			}
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Stops the page from showing before AssignToListView has set OriginalStops.
			if (OriginalStops == null) {
				throw new NotImplementedException ("ListView has to be assigned to parent page");
			}
		}

	}
}
