/*
 * Shows the product lines of one journey-stop transaction, sorted by line number, with a close
 * button and a notes button. The constructor stores the stop and transaction and sets the title.
 * The notes handler opens a note page for the transaction's first note, or a new one. When that
 * page reports a change, the handler rewrites the in-memory note list, saves non-empty text to the
 * local database and refreshes the button label.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Delivery.Data;
using Xamarin.Forms.Xaml;


namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyProductsPage : VelroDexContentPageWithStatusBar
    {
        private int stopNumber;
        private bool showResourcesOnly;
        private MobileJourneyStop journeyStop;

        /// <summary>
        /// Typed view of BindingContext; the cast throws if BindingContext holds any other type.
        /// </summary>
        public MobileJourneyStopTransaction DataContext
        {
            get
            {
                return (MobileJourneyStopTransaction)this.BindingContext;
            }
            set
            {
                this.BindingContext = value;
            }
        }

        public JourneyProductsPage()
        {
            InitializeComponent();

            this.closeButton.Clicked += this.OnCloseButtonClicked;
            this.notesButton.Clicked += this.OnNotesButtonClicked;
        }

        /// <summary>
        /// journeyStop must not be null, because StopNumber and later JourneyStopID are read from
        /// it directly.
        /// </summary>
        public JourneyProductsPage(MobileJourneyStopTransaction mobileJourneyStopTransactions, MobileJourneyStop journeyStop, bool showResourcesOnly = false)
            : this()
        {
            this.showResourcesOnly = showResourcesOnly;
            this.journeyStop = journeyStop;
            this.stopNumber = journeyStop.StopNumber;
            // The binding context must be set before the title and note button, since both read
            // DataContext.
            this.DataContext = mobileJourneyStopTransactions;
            this.productsList.AssignList(
                mobileJourneyStopTransactions.Products.OrderBy(s => s.LineNumber),
                true);
            this.Title = this.DataContext.TransactionType + " " + this.DataContext.DocumentNumber;
            this.UpdateNoteButton();
        }

        private async void OnNotesButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var deliveryDB = new VelroDexDeliveryLocalDB();
                // Only the first existing note is reused; the right side, including the awaited ID
                // lookup, runs only when no note exists.
                MobileJourneyNote mobileNote = this.DataContext.TransactionMobileNotes?.FirstOrDefault() ?? new MobileJourneyNote()
                {
                    MobileNoteID = await deliveryDB.GetNextAvailableMobileNoteID<MobileJourneyNote>(),
                    DocumentID = this.DataContext.DocumentNumber,
                    DocumentType = (int)this.DataContext.GetTransactionType().ToDocumentType(),
                    UserName = DeliveryApp.Instance.Username,
                    JourneyID = this.DataContext.JourneyID,
                    JourneyStopNumber = this.stopNumber,
                    IsTransactionNote = true,
                    JourneyStopID = this.journeyStop.JourneyStopID
                };

                // The flag passed is true when the stop is completed or the page was opened with
                // showResourcesOnly.
                var journeyNotesPage = new JourneyNotesPage(mobileNote, this.Title,
                    this.journeyStop.Status == MobileJourneyStopStatus.Completed || this.showResourcesOnly);
                journeyNotesPage.MobileNotesChanged += async (s, ev) =>
                {
                    // The list is cleared first, so empty text leaves no note in memory, yet no
                    // database row is removed.
                    this.DataContext.TransactionMobileNotes.Clear();

                    if (!string.IsNullOrEmpty(ev.NewMobileNote.NoteText))
                    {
                        mobileNote.NoteText = ev.NewMobileNote.NoteText;
                        this.DataContext.TransactionMobileNotes.Add(mobileNote);

                        // The note is updated if its ID is already stored, otherwise inserted, so
                        // a reused ID is not added twice.
                        if (await deliveryDB.NoteExists<MobileJourneyNote>(mobileNote.MobileNoteID))
                        {
                            await deliveryDB.UpdateNote<MobileJourneyNote>(mobileNote);
                        }
                        else
                        {
                            await deliveryDB.AddNote<MobileJourneyNote>(mobileNote);
                        }
                    }

                    this.UpdateNoteButton();
                };

                await this.PushOnNavigation(journeyNotesPage);
            }
            finally
            {
                // Runs after the push returns or throws, so the processing state is reset either
                // way.
                await this.SetProcessingAsync(false);
            }
        }

        private void UpdateNoteButton()
        {
            if (DeliveryApp.Instance.JourneyAwareContext.HasJourney)
            {
                this.notesButton.Text = this.DataContext.TransactionMobileNotes.Any() ? "Edit Note" : "Add Note";
            }
            else
            {
                // Without a journey the notes button is hidden and the close button spans both
                // columns to take its place.
                Grid.SetColumnSpan(this.closeButton, 2);
                this.notesButton.IsVisible = false;
            }
        }

        private async void OnCloseButtonClicked(object sender, EventArgs e)
        {
            await this.PopOnNavigation();
        }
    }
}
