/*
 * Drives the screen for one delivery journey stop. It lists the stop's transactions and lets the
 * driver attach camera or library images, a signature and a note, open driving directions, and
 * drill into a transaction's products. A MobileJourneyStop is held as the page's BindingContext,
 * and each capture handler edits that stop's image and note lists and then calls ValidateOptions
 * to refresh the button captions. AddImagesAndNotesToTransactions copies the captured data into
 * the local database for every enabled transaction, and SendAll then uploads the stored data when
 * a connection exists and removes the stop from the local store.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using StopStatus = Brironix.VelroDex.Common.Objects.Enumerations.MobileJourneyStopStatus;
using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyTransactionsPage : VelroDexContentPageWithStatusBar
    {
        #region Constants

        private const string ACTIONSHEET_TITLE = "Take images from...";
        private const string ACTIONSHEET_CAMERA_OPTION = "Camera";
        private const string ACTIONSHEET_LIBRARY_OPTION = "Library";
        /// <summary>
        /// Never offered in the action sheet; OnImagesButtonClicked selects this value itself when
        /// the page is in showResourcesOnly mode, which routes straight to the image viewer.
        /// </summary>
        private const string ACTIONSHEET_SHOW_IMAGES_OPTION = "ShowImages";
        /// <summary>
        /// Passed as the prompt text to SendImageStatusLocation.Send in SendAll.
        /// </summary>
        private const string MSG_STOP_SO_NOT_FULLY_PAID = "This stop contains sales orders that are cash sales not fully paid. Do you want to mark them as delivered?";
        private const string MSG_NO_DEFAULT_NAV_APP = "Unable to load directions using your default navigation app. Check that you have a navigation app installed, enabled and configured as the default on this device.";

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of BindingContext; the cast throws if BindingContext holds anything other
        /// than a MobileJourneyStop, and only this class can replace the stop.
        /// </summary>
        public MobileJourneyStop DataContext
        {
            get => (MobileJourneyStop)BindingContext;
            private set => BindingContext = value;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Tracks the row last tapped or selected in transactionsList; OnItemTapped compares it
        /// with the list's SelectedItem to detect a repeat tap.
        /// </summary>
        private MobileJourneyStopTransaction lastSelectedItem;
        private readonly VelroDexDeliveryLocalDB deliveryDB;
        /// <summary>
        /// Current journey number, captured once at construction; 0 when no journey is current.
        /// Used to name camera images.
        /// </summary>
        private int journeyNumber;
        /// <summary>
        /// Read-only viewing mode: images are only shown, not captured, and the flag is passed on
        /// to the notes and products pages.
        /// </summary>
        private bool showResourcesOnly;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires every button and list event handler and sets a provisional title from the
        /// context's current stop number; Initialize later replaces it with the stop's
        /// DisplayStopNumber.
        /// </summary>
        public JourneyTransactionsPage()
        {
            InitializeComponent();

            deliveryDB = new VelroDexDeliveryLocalDB();

            closeButton.Clicked += OnCloseButtonClicked;
            detailsButton.Clicked += OnDetailsButtonClicked;

            Title = string.Format("Stop {0} ", DeliveryApp.Instance.JourneyAwareContext.CurrentJourneyStopNumber);

            transactionsList.ItemSelected += OnItemSelected;

            transactionsList.ItemTapped += OnItemTapped;

            signatureButton.Clicked += OnSignatureClicked;

            notesButton.Clicked += OnJourneyNotesClicked;

            imagesButton.Clicked += OnImagesButtonClicked;

            directionsButton.Clicked += OnDirectionsButton;

            // Falls back to 0 when GetCurrentJourney returns null, so no exception is raised when
            // no journey is open.
            journeyNumber = DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney()?.JourneyNumber ?? 0;
        }

        public JourneyTransactionsPage(MobileJourneyStop mobileJourneyStop)
            : this(mobileJourneyStop, false)
        {
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the handlers are wired before the stop is
        /// bound.
        /// </summary>
        public JourneyTransactionsPage(MobileJourneyStop mobileJourneyStop, bool showResourcesOnly)
            : this()
        {
            // The field keeps its default false unless the flag is true, so only the read-only
            // case needs to set it here.
            if (showResourcesOnly)
            {
                this.showResourcesOnly = showResourcesOnly;
                orderActionsButtons.IsVisible = showResourcesOnly;
            }

            Initialize(mobileJourneyStop, showResourcesOnly);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Binds the stop, marks which transactions are supported, fills the list, fixes the title
        /// and lays out the action buttons. Return-to-branch stops get notes, details, images and
        /// signature disabled, because such a stop takes no proof of delivery.
        /// </summary>
        private void Initialize(MobileJourneyStop mobileJourneyStop, bool readOnly)
        {
            DataContext = mobileJourneyStop;

            // Runs before the null check because ValidateTransactions tolerates a null list. Its
            // call to ValidateOptions still reads the stop's image, note and signature
            // collections, so those must be non-null.
            ValidateTransactions(DataContext.Transactions);

            if (DataContext.Transactions != null)
            {
                transactionsList.AssignList(DataContext.Transactions);
            }

            Title = string.Format("Stop {0} ", mobileJourneyStop.DisplayStopNumber);

            if (readOnly)
            {
                CreateActionButtons(mobileJourneyStop, true);
            }
            else
            {
                CreateActionButtons(mobileJourneyStop);
            }

            if (mobileJourneyStop.IsReturnToBranchStop)
            {
                notesButton.IsEnabled = false;
                detailsButton.IsEnabled = false;
                imagesButton.IsEnabled = false;
                signatureButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Overridable entry point that lays out the buttons in editable mode.
        /// </summary>
        internal virtual void CreateActionButtons(MobileJourneyStop mobileJourneyStop)
        {
            CreateActionButtons(mobileJourneyStop, false);
        }

        /// <summary>
        /// Rebuilds the button grids by removing columns and children, so it must run once per
        /// page. A second call would remove further columns and children.
        /// </summary>
        private void CreateActionButtons(MobileJourneyStop mobileJourneyStop, bool isReadOnly)
        {
            // Relies on the enum's numeric order: Arrived and every later status hide directions
            // and drop the first column of buttonsGrid.
            if (mobileJourneyStop.Status >= StopStatus.Arrived)
            {
                buttonsGrid.Children.Remove(directionsButton);
                buttonsGrid.ColumnDefinitions.RemoveAt(0);
            }

            imagesButton.IsVisible = isReadOnly;
            signatureButton.IsVisible = false;

            orderActionsButtons.IsVisible = true;
            // The last column and child of orderActionsButtons are always removed; in editable
            // mode the first is removed as well, which leaves the notes button alone in column 0.
            orderActionsButtons.ColumnDefinitions.Remove(orderActionsButtons.ColumnDefinitions.Last());
            orderActionsButtons.Children.Remove(orderActionsButtons.Children.Last());

            if (!isReadOnly)
            {
                orderActionsButtons.ColumnDefinitions.Remove(orderActionsButtons.ColumnDefinitions.First());
                orderActionsButtons.Children.Remove(orderActionsButtons.Children.First());
            }

            // Read-only mode keeps the first column, so notes moves to column 1, beside it.
            notesButton.SetValue(Grid.ColumnProperty, isReadOnly ? 1 : 0);
        }

        /// <summary>
        /// Opens the notes editor for the stop's first existing note, or for a new note with the
        /// next free local note ID and the stop's journey keys. The callback registered below keeps
        /// the stop's in-memory note list and the local database in step.
        /// </summary>
        private async void OnJourneyNotesClicked(object sender, EventArgs e)
        {
            try
            {
                var stopNote = DataContext.NotesFromJourney?.FirstOrDefault();
                if (stopNote is null)
                {
                    stopNote = new MobileJourneyNote();
                    stopNote.MobileNoteID = await deliveryDB.GetNextAvailableMobileNoteID<MobileJourneyNote>();
                    stopNote.UserName = DeliveryApp.Instance.Username;
                    stopNote.JourneyID = DataContext.JourneyID;
                    stopNote.JourneyStopNumber = DataContext.StopNumber;
                    stopNote.JourneyStopID = DataContext.JourneyStopID;
                }

                // Builds a name of the form "{JourneyNaming} {journey number} - {Title}"; the
                // journey number is empty when no journey is current.
                string fileName = $"{DeliveryApp.Instance.JourneyNaming} {DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney()?.JourneyNumber} - {Title}";

                var journeyNotePage = new JourneyNotesPage(stopNote, fileName, showResourcesOnly);

                // Clears the stop's notes first, so an empty or missing note text leaves the stop
                // with no notes. Non-empty text replaces the list with a single note. The database
                // write uses the stopNote picked or created above, updating it when its
                // MobileNoteID already exists and adding it otherwise.
                journeyNotePage.MobileNotesChanged += async (s, ev) =>
                {
                    DataContext.NotesFromJourney.Clear();

                    if (!string.IsNullOrEmpty(ev.NewMobileNote?.NoteText))
                    {
                        DataContext.NotesFromJourney =
                            new List<MobileJourneyNote>
                            {
                                new MobileJourneyNote(ev.NewMobileNote, DataContext.JourneyID,
                                    DataContext.StopNumber, DataContext.JourneyStopID)
                            };

                        if (await deliveryDB.NoteExists<MobileJourneyNote>(stopNote.MobileNoteID))
                        {
                            await deliveryDB.UpdateNote(stopNote);
                        }
                        else
                        {
                            await deliveryDB.AddNote(stopNote);
                        }
                    }

                    ValidateOptions();
                };

                await PushOnNavigation(journeyNotePage);
            }
            finally
            {
                // In finally so processing is switched off even when building or pushing the page
                // throws.
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// On Android, opens the stop's address through the platform maps API in driving mode.
        /// Elsewhere it launches Google Maps by URL scheme when that app can be opened, and falls
        /// back to an Apple Maps directions URL built from the address thoroughfare.
        /// </summary>
        private async void OnDirectionsButton(object sender, EventArgs e)
        {
            try
            {
                var location = await JourneyMapPage.GetLocationAsync();

                var placemark = JourneyMapPage.GetStopAddress(DataContext);

                if (Device.RuntimePlatform == "Android")
                {
                    await placemark.OpenMapsAsync(new MapLaunchOptions
                    {
                        Name = $"Stop {DataContext.StopNumber}",
                        NavigationMode = NavigationMode.Driving
                    });
                }
                else
                {
                    var url = await JourneyMapPage.GetStopURL(DataContext);

                    if (await Launcher.CanOpenAsync(@"comgooglemaps://"))
                    {
                        await Launcher.OpenAsync(
                            FormattableString.Invariant($"comgooglemaps://?q={location.Latitude},{location.Longitude}{placemark.Thoroughfare.Trim()}&directionsmode=driving"));
                    }
                    else
                    {
                        await Launcher.OpenAsync(
                            "http://maps.apple.com/?daddr=" + placemark.Thoroughfare.Trim() + "&dirflg=d&t=m");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is matched by its full type name; when Android has no activity to
                // handle the maps intent, the user gets a message about configuring a default
                // navigation app instead of the raw exception.
                if (ex.GetType().FullName == "Android.Content.ActivityNotFoundException")
                {
                    await Alert.DisplayExceptionMessage("Error",
                        new System.Exception(MSG_NO_DEFAULT_NAV_APP), "OK");
                }
                else
                {
                    await Alert.DisplayExceptionMessage("Error", ex, "OK");
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Chooses a source (forced to the viewer in showResourcesOnly mode, otherwise picked from
        /// an action sheet), then refreshes the button captions. A cancelled or dismissed sheet
        /// matches no case, so nothing changes apart from the caption refresh.
        /// </summary>
        private async void OnImagesButtonClicked(object sender, EventArgs e)
        {
            ProcessingText = "Awaiting images...";

            try
            {
                var option = string.Empty;
                if (showResourcesOnly)
                {
                    option = ACTIONSHEET_SHOW_IMAGES_OPTION;
                }
                else
                {
                    option = await DisplayActionSheet(ACTIONSHEET_TITLE, "Cancel", null, ACTIONSHEET_CAMERA_OPTION,
                        ACTIONSHEET_LIBRARY_OPTION);
                }

                switch (option)
                {
                    case ACTIONSHEET_CAMERA_OPTION:
                        // The camera service is disposed as soon as the capture completes. The
                        // current count of camera images is passed along with the list that
                        // receives the new image.
                        using (var cameraDepSvc = DataContext.GetCamera())
                        {
                            await VelrodexDeliveryOrderPage.AddImageToDocumentFromCamera(cameraDepSvc,
                                journeyNumber.ToString(),
                                DataContext.ImagesFromCamera.Count(), DeliveryApp.Instance.JourneyNaming,
                                DataContext.ImagesFromCamera);
                        }

                        break;
                    case ACTIONSHEET_LIBRARY_OPTION:
                        using (var cameraDepSvc = DataContext.GetCamera())
                        {
                            var selectedLibraryImgs =
                                new List<ConfirmationImage>(
                                    await VelrodexDeliveryOrderPage.AddImagesToDocumentFromLibrary(cameraDepSvc));

                            // Newly picked images go first and the existing library images follow,
                            // then the combined list replaces the stop's list. With 2 existing and
                            // 3 picked, the stop ends with 5 images, the new 3 first.
                            selectedLibraryImgs.AddRange(DataContext.ImagesFromLibrary);

                            DataContext.ImagesFromLibrary = selectedLibraryImgs;
                        }

                        break;
                    case ACTIONSHEET_SHOW_IMAGES_OPTION:

                        var imagePage = new JourneyImages(DataContext);

                        await PushOnNavigation(imagePage);

                        break;
                }

                ValidateOptions();
            }
            finally
            {
                // Restores the default processing text that was changed to "Awaiting images..." at
                // the top.
                ProcessingText = "Loading...";

                await SetProcessingAsync(false);
            }
        }

        private async void OnLibraryButtonReadOnly(object sender, EventArgs e)
        {
            try
            {
                var imagePage = new JourneyImages(DataContext);
                await PushOnNavigation(imagePage);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Opens the signature pad, prefilled with the stored strokes and the previous signee name.
        /// The pad's SignatureAdded event replaces the stop's signature images and strokes.
        /// </summary>
        private async void OnSignatureClicked(object sender, EventArgs e)
        {
            try
            {
                var lastSignature = DataContext.ImagesFromSignature?.FirstOrDefault();

                var signaturePage = new JourneySignaturePage(
                    DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney().JourneyNumber.ToString(),
                    DeliveryApp.Instance.JourneyNaming, DataContext.SignatureStrokes, lastSignature?.SigneeName);

                signaturePage.SignatureAdded += async (s, ev) =>
                {
                    // Replaces rather than appends: one capture stands for the whole stop. Each
                    // new image gets OrderNumber 0.
                    DataContext.ImagesFromSignature.Clear();

                    DataContext.SignatureStrokes = signaturePage.GetStrokes();

                    ev.ForEach(i =>
                    {
                        i.OrderNumber = 0;
                        DataContext.ImagesFromSignature.Add(i);
                    });

                    ValidateOptions();

                    // Pops the signature page only while it is still the top page, so no other
                    // page is popped if the user has already moved away.
                    if (s is VelroDexContentPage contentPage && VelroDexApplication.CurrentPage == contentPage)
                    {
                        await contentPage.PopOnNavigation(true);
                    }
                };

                await PushOnNavigation(signaturePage);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// On Android, when not in touch mode, tapping the row that is already selected flips its
        /// IsEnabled flag. That flag decides which transactions AddImagesAndNotesToTransactions and
        /// SendAll process.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            lastSelectedItem = (MobileJourneyStopTransaction)e.Item;

            if (!DeliveryApp.Instance.IsTouchMode &&
                e.Item == lastSelectedItem
                && transactionsList.SelectedItem == lastSelectedItem
                && Device.RuntimePlatform == "Android")
            {
                lastSelectedItem = (MobileJourneyStopTransaction)transactionsList.SelectedItem;
                ((MobileJourneyStopTransaction)e.Item).IsEnabled = !((MobileJourneyStopTransaction)e.Item).IsEnabled;
            }
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lastSelectedItem != e.SelectedItem)
            {
                lastSelectedItem = (MobileJourneyStopTransaction)e.SelectedItem;
            }
        }

        /// <summary>
        /// Refreshes the captions, then sets IsSupported on every transaction from
        /// IsValidTransactionType; a null sequence only refreshes the captions.
        /// </summary>
        private void ValidateTransactions(IEnumerable<MobileJourneyStopTransaction> journeyStopTransactions)
        {
            ValidateOptions();

            if (journeyStopTransactions != null)
            {
                journeyStopTransactions.ForEach(t => t.IsSupported = IsValidTransactionType(t));
            }
        }

        /// <summary>
        /// A transaction is supported when any scan-track document type's description equals the
        /// transaction type's description, ignoring case under the current culture. A null type
        /// list yields a null result, which counts as false, and any exception also returns false.
        /// </summary>
        private bool IsValidTransactionType(MobileJourneyStopTransaction mobileJourneyStopTransaction)
        {
            try
            {
                var isSupported = DeliveryApp.Instance.GetSupportedScanTrackDocTypes()
                    ?.Where(w => string.Compare(w.GetDescription(), mobileJourneyStopTransaction?.GetTransactionType().GetDescription(), StringComparison.CurrentCultureIgnoreCase) == 0)
                    ?.Any();

                return isSupported.HasValue && isSupported.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            this.PressBackButton();
        }

        private async void OnDetailsButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Passes the list's current SelectedItem, which is null when no row is selected.
                JourneyProductsPage journeyProductsPage = new JourneyProductsPage((MobileJourneyStopTransaction)transactionsList.SelectedItem, DataContext, showResourcesOnly);

                await PushOnNavigation(journeyProductsPage);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        private void OnToggled(object sender, ToggledEventArgs e)
        {
        }

        /// <summary>
        /// Appends counts to the captions, for example "Images (3)", "Notes (1)" or "Signature
        /// (2)", and leaves a bare label when a collection is empty. The image count comes from
        /// GetImageCount.
        /// </summary>
        private void ValidateOptions()
        {
            var imageCount = DataContext.ImagesFromCamera.Any() || DataContext.ImagesFromLibrary.Any()
                ? $" ({GetImageCount()})"
                : string.Empty;

            var notesCount = DataContext.NotesFromJourney.Any() ? $" ({DataContext.NotesFromJourney.Count})" : string.Empty;

            var sigCount = DataContext.ImagesFromSignature.Any() ? $" ({DataContext.ImagesFromSignature.Count})" : string.Empty;

            imagesButton.Text = $"Images{imageCount}";

            notesButton.Text = $"Notes{notesCount}";

            signatureButton.Text = $"Signature{sigCount}";
        }

        /// <summary>
        /// In showResourcesOnly mode, counts only the library images in the first OrderNumber
        /// group. With library orders 5, 5, 7 and 3 camera images, that gives 2 + 3 = 5, while
        /// editable mode counts all three library images, giving 6.
        /// </summary>
        private int GetImageCount()
        {
            var libraryImgs = showResourcesOnly
                ? DataContext.ImagesFromLibrary.GroupBy(g => g.OrderNumber).FirstOrDefault()?.Count()
                : DataContext.ImagesFromLibrary.Count;

            return DataContext.ImagesFromCamera.Count + (libraryImgs ?? 0);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It first saves transaction statuses and flags every
        /// captured image as active in the journey. It then copies the stop's images, signature and
        /// note onto each enabled transaction and marks that transaction journey-active in the
        /// local database.
        /// </summary>
        protected Task AddImagesAndNotesToTransactions()
        {
            return Task.Run(async () =>
            {
                await deliveryDB.UpdateTransactionStatus(DataContext.Transactions);

                DataContext.ImagesFromCamera.ForEach(i => i.ActiveInJourney = true);

                DataContext.ImagesFromLibrary.ForEach(i => i.ActiveInJourney = true);

                DataContext.ImagesFromSignature.ForEach(i => i.ActiveInJourney = true);

                // Where is deferred, so this query is re-evaluated on each enumeration below and
                // picks up the IsEnabled flags as they are at that moment.
                var transactions = DataContext.Transactions.Where(w => w.IsEnabled);

                // Only when the stop has no camera, library or signature images is each enabled
                // sales order saved as delivered, with no proof of delivery returned.
                if (!DataContext.ImagesFromCamera.Any() &&
                    !DataContext.ImagesFromLibrary.Any() &&
                    !DataContext.ImagesFromSignature.Any())
                {
                    foreach (var sot in transactions.Where(t =>
                        t.GetTransactionType() == DocumentTypes.SalesOrder))
                    {
                        await deliveryDB.SaveOrderStatusForJourney(new OrderStatus
                        {
                            IsJourneyActive = true,
                            MarkAsDelivered = true,
                            MarkAsPodReturned = false,
                            OrderNumber = sot.GetTransactionNo()
                        });
                    }
                }

                // The same image lists are sent once per transaction, so a stop with 2 enabled
                // transactions and 3 camera images stores 6 document entries.
                foreach (var transaction in transactions)
                {
                    if (DataContext.ImagesFromCamera.Any())
                    {
                        await JourneyImagePage.SendDocumentToLocal(DataContext.ImagesFromCamera.ToList(),
                            transaction.GetTransactionType(), transaction.GetTransactionNo());
                    }

                    if (DataContext.ImagesFromLibrary.Any())
                    {
                        await JourneyImagePage.SendDocumentToLocal(DataContext.ImagesFromLibrary.ToList(),
                            transaction.GetTransactionType(), transaction.GetTransactionNo());
                    }

                    if (DataContext.ImagesFromSignature.Any())
                    {
                        await JourneyImagePage.SendDocumentToLocal(DataContext.ImagesFromSignature.ToList(),
                            transaction.GetTransactionType(), transaction.GetTransactionNo());
                    }

                    if (DataContext.NotesFromJourney?.Any() == true)
                    {
                        var journeyNote = DataContext.NotesFromJourney.FirstOrDefault();

                        // Each transaction gets its own copy of the stop note, typed by the
                        // transaction's document type and keyed to its document number.
                        var stopNote = new MobileJourneyNote(DeliveryApp.Instance.Username, journeyNote.NoteText, transaction.GetTransactionType().ToDocumentType())
                        {
                            JourneyID = DataContext.JourneyID
                        };

                        // Takes a fresh ID from the database only when the constructed note
                        // carries no positive ID.
                        stopNote.MobileNoteID = stopNote.MobileNoteID < 1 ? await deliveryDB.GetNextAvailableMobileNoteID<MobileJourneyNote>() : stopNote.MobileNoteID;
                        stopNote.DocumentID = transaction.DocumentNumber;
                        stopNote.JourneyStopNumber = DataContext.StopNumber;
                        stopNote.JourneyStopID = DataContext.JourneyStopID;

                        if (await deliveryDB.NoteExists<MobileJourneyNote>(stopNote.MobileNoteID))
                        {
                            await deliveryDB.UpdateNote(stopNote);
                        }
                        else
                        {
                            await deliveryDB.AddNote(stopNote);
                        }
                    }

                    await deliveryDB.UpdateIsJourneyActive(DeliveryApp.Instance.LocalDatabaseName,
                        transaction.GetTransactionNo(), true);
                }
            });
        }

        /// <summary>
        /// Uploads the stored images, statuses, locations, unsent stops and image-less orders for
        /// the enabled transactions. The result is shown through the supplied callbacks, then the
        /// stop is dropped from the local store. The returned task completes only after that work
        /// finishes on the main thread.
        /// </summary>
        protected Task SendAll(Action onSuccessCallback = null, Action<VelroDexContentPage> onErrorCallback = null)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            return Task.Run(async () =>
            {
                // Without a session or network access, nothing is sent or dropped and the success
                // callback runs on the worker thread.
                if (Session.IsConnected && Connectivity.NetworkAccess != NetworkAccess.None)
                {
                    // The document numbers of enabled transactions select which stored images,
                    // statuses and locations are uploaded.
                    var transactions = DataContext.Transactions.Where(w => w.IsEnabled).Select(s => s.DocumentNumber);

                    var images = await deliveryDB.GetFromOrders<ConfirmationImage>(transactions);

                    var imagesList = images.ToList();

                    var status = await deliveryDB.GetFromOrders<OrderStatus>(transactions);

                    var statusList = status.ToList();

                    var location = await deliveryDB.GetFromOrders<OrderLocation>(transactions);

                    var locationList = location.ToList();

                    var stopJourneys = await deliveryDB.GetUnsentJourneyStops(DeliveryApp.Instance.LocalDatabaseName);

                    var stopJourneysList = stopJourneys;

                    var statusNoImgs =
                        deliveryDB.GetAllOrdersWithoutImagesJourneys(DeliveryApp.Instance.LocalDatabaseName);

                    // The lambdas return the lists gathered above, and the delivery-specific image
                    // data is fetched per item through the page. The not-fully-paid message is
                    // passed for the sales-order question.
                    var response = await SendImageStatusLocation.Send(this, d => imagesList, d => statusList,
                        d => locationList, d => statusNoImgs, d => stopJourneysList, (d, i) => d.GetDeliveryImageData(i),
                        false, MSG_STOP_SO_NOT_FULLY_PAID);

                    // Marshals to the UI thread because building a page and invoking callbacks
                    // touch the UI. The stop is dropped whether the send reported errors or not.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var messages = new SendDocsMessageLayoutPage(response?.Item1, response?.Item2);

                        if (messages.HasErrors)
                        {
                            onErrorCallback?.Invoke(messages);
                        }
                        else
                        {
                            onSuccessCallback?.Invoke();
                        }

                        await deliveryDB.DropStop(DataContext.JourneyStopID);

                        // Releases the await at the end of the worker task, so callers of SendAll
                        // resume only after the callbacks and the drop have run.
                        taskCompletionSource.SetResult(true);
                    });
                }
                else
                {
                    taskCompletionSource.SetResult(true);

                    onSuccessCallback?.Invoke();
                }

                await taskCompletionSource.Task;
            });
        }

        #endregion
    }
}
