/*
 * Base page for delivery document screens: it turns typed or scanned text into a document number
 * and type, gathers confirmation images from the camera or library, and sends images, order
 * statuses and an optional mobile note either to web services or to local database queues when
 * offline. SendData is the main path, and its background work runs inside Task.Run. It hands UI
 * steps to the main thread with Device.BeginInvokeOnMainThread and waits on a TaskCompletionSource
 * until they finish. The field documentTypeId is set through ProcessDocument and read by
 * InitializeGrid and GetDocumentTypeIDByPrefix. MobileNote is filled by the note page handlers and
 * read by SendMobileNote.
 */
namespace Brironix.VelroDex.Delivery.Objects
{
    using Brironix.VelroDex.Common;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Extensions;
    using Brironix.VelroDex.Common.Objects;
    using Brironix.VelroDex.Common.Objects.Enumerations;
    using Brironix.VelroDex.Common.UI;
    using Brironix.VelroDex.Common.Util;
    using Brironix.VelroDex.Delivery.Data;
    using Brironix.VelroDex.Delivery.UI;
    using Brironix.VelroDex.WebServices;
    using Brironix.VelroDex.WebServices.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;

    /// <summary>
    /// Derived pages supply DocumentID and DocumentTypeID, which are stamped onto the mobile note,
    /// and assign orderNumberEntry for focus handling.
    /// </summary>
    public abstract class VelrodexDeliveryOrderPage : VelroDexContentPageWithStatusBar, IMobileNote
    {
        /// <summary>
        /// Shown when the delivered-status send returns the payment outstanding error; answering
        /// Yes clears the error so images are still sent.
        /// </summary>
        private const string MSG_PAYMENT_OUTSTANDING_PROMPT = "A cash sale cannot be marked delivered/collected if there is a payment outstanding. Would you like to send the images even though the status is not changing?";
        /// <summary>
        /// Error text from the status service that SendData treats as no error, and that stops
        /// SendStatus from sending the proof-of-delivery status.
        /// </summary>
        private const string OMMIT_CHANGE_STATUS_RESULT = "Ommit";
        /// <summary>
        /// Shown as a toast by OnNetworkStateChanged when network access drops to None.
        /// </summary>
        protected const string CONNECTION_CHANGED_MSG = "Your connection has been interrupted and you are now running VelroDex Delivery offline. Any images, signatures or status changes will now go to your send queue so that you can send them when you are back online.";
        protected const string RESEND_IMAGE_STATUS_LOCATION = "VelroDex Delivery was unable to send your data to VelroDex and you are now running offline. Your transaction is in your send queue so that you can send them when you are back online.";
        /// <summary>
        /// Default title for the error alerts raised in SendData.
        /// </summary>
        protected const string RESEND_IMAGE_STATUS_LOCATION_TITLE = "Unable to send";
        protected const string REQUIRED_SIGNEE_NAME = "Signee name required";
        protected const string ENTER_SIGNEE_NAME = "You need to enter a signee name";


        /// <summary>
        /// Scan-track object type codes that GetDocumentTypeIDByPrefix matches against the
        /// ObjectType of the document type found by prefix.
        /// </summary>
        protected const int SCANTRACKSALESORDER = 2;
        protected const int SCANTRACKCREDITNOTE = 14;
        protected const int SCANTRACKCUSTOMERRETURN = 21;
        protected const int SCANTRACKPURCHASEORDER = 1;
        protected const int SCANTRACKTRANSFER = 5;
        protected const int SCANTRACKWORKORDER = 17;
        protected const int SCANTRACKJOURNEY = 20;
        protected const int SCANTRACKSUPPLIERRETURN = 23;

        /// <summary>
        /// Document type ids used by the page; GetDocumentTypeIDByPrefix maps each scan-track code
        /// above to one of these, and DOCUMENTTYPEORDER also drives InitializeGrid and
        /// SaveDocumentTypeAndNumber.
        /// </summary>
        protected const int DOCUMENTTYPEORDER = 4;
        protected const int DOCUMENTTYPECREDITNOTE = 7;
        protected const int DOCUMENTTYPECUSTOMERRETURN = 11;
        protected const int DOCUMENTTYPEPURCHASEORDER = 8;
        protected const int DOCUMENTTYPETRANSFER = 9;
        protected const int DOCUMENTTYPEWORKORDER = 10;
        protected const int DOCUMENTTYPESUPPLIERRETURN = 12;
        protected const int DOCUMENTTYPEJOURNEYMANIFEST = 13;

        /// <summary>
        /// The current Application cast to DeliveryApp in the constructor; it gives settings, the
        /// local database name and the document number and type slots.
        /// </summary>
        private DeliveryApp app;

        /// <summary>
        /// Global dependency instance, used by SendData to resolve the ids of "Order" and
        /// "ExternalDocument".
        /// </summary>
        private IDocumentType documentTypeImpl;
        /// <summary>
        /// Current document type; it stays 0 until ProcessDocument sets it, and it is the fallback
        /// when no prefix was entered.
        /// </summary>
        protected int documentTypeId;

        /// <summary>
        /// Not assigned in this class; OnResolvingFocus focuses it, so a derived page sets it.
        /// </summary>
        protected Entry orderNumberEntry;

        protected abstract string DocumentID { get; }
        protected abstract DocumentType DocumentTypeID { get; }

        /// <summary>
        /// Raised with null arguments after a status error alert, once app.DocumentType and
        /// app.DocumentNumber hold the failed document.
        /// </summary>
        public event EventHandler DataErrorSent;

        /// <summary>
        /// When true, the last UI step of SendData still alerts or navigates even if an error was
        /// already handled, and then resets the flag.
        /// </summary>
        protected bool HasChangedToSaveLocally { get; set; }

        protected bool IsUpdate { get; set; }

        public virtual bool AllowAddNote
        {
            // The cast to IMobileNote makes this use the interface's CanAddNote implementation.
            get => ((IMobileNote)this).CanAddNote();
        }

        /// <summary>
        /// A null note means there is nothing to send, and SendMobileNote then reports success.
        /// </summary>
        public MobileNote MobileNote { get; set; }

        public VelrodexDeliveryOrderPage()
        {
            app = (DeliveryApp)Application.Current;
            documentTypeImpl = DependencyService.Get<IDocumentType>(DependencyFetchTarget.GlobalInstance);
            BackgroundColor = (Color)Application.Current.Resources["ClayoutBackGroundColor"];
        }

        public void InitializeGrid(Grid switchGrid)
        {
            // A null grid is ignored. Only an order gets a status model whose flag depends on the
            // app allowing status changes. This reads documentTypeId, so the result depends on
            // whether ProcessDocument has already run.
            if (switchGrid != null)
                switchGrid.BindingContext = documentTypeId == DOCUMENTTYPEORDER ?
                    new ImageLoadLayoutPage.SalesOrderStatus(app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.NoChangeStatus && app.AllowDeliveryStatusChanges) :
                    new ImageLoadLayoutPage.SalesOrderStatus();
        }

        /// <summary>
        /// Executes the Send alert only if there are network errors.
        /// Used for change status images
        /// </summary>        
        protected virtual Task<Tuple<string, bool>> SendOrderStatus(OrderStatus orderStatus, IOrderConfirmation instance, bool status, bool changeAlreadyAsked = false)
        {
            return Task.Run(async () =>
            {
                // Stays null when a WebException is caught or when the service itself returns
                // null; other exceptions fault the returned task.
                Tuple<string, bool> tuple = null;
                try
                {
                    // The status is serialized to JSON with Newtonsoft before it goes to the
                    // confirmation service.
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(orderStatus);
                    tuple = await instance.SendOrderStatus(json, ConnectionTimeOut, status, changeAlreadyAsked);

                }
                catch (Exception ex) when (ex is WebException) { }

                return tuple;
            });

        }

        /// <summary>
        /// Returns true only if no error message remains and no failure was marked as already
        /// handled. The returned task waits for the final main-thread step, so the caller resumes
        /// after processing is cleared and any navigation is done.
        /// </summary>
        protected Task<bool> SendData(int orderNumber, List<ConfirmationImage> images, int documentTypeId, string SendImageMessageErrorTitle = RESEND_IMAGE_STATUS_LOCATION_TITLE, bool isDelivered = false)
        {
            var tcs = new TaskCompletionSource<bool>();

            // The session is captured once so the background work below uses the same instance.
            var session = Session;

            var orderConfirmation = session.GetService<IOrderConfirmation>();

            // The REST document service and the older document service both act as
            // IConfirmationDataManager, so the image code can use either one.
            IConfirmationDataManager documentService = null;
            if (app.IsRestDocumentServicesAvailable)
                documentService = session.GetService<IDocumentService>();
            else
                documentService = session.GetService<IDocument>();

            //Override our service to our local database since we are offline
            if (!session.IsConnected || Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // The service is replaced by the local database only when it is not already a
                // DocumentLocalDB instance.
                if (!(documentService is DocumentLocalDB))
                {
                    documentService = new DocumentLocalDB();
                }
            }

            var errorMessage = string.Empty;
            var errorIsAlreadyShown = false;

            // Two status objects for the same order: orderDelivered is sent first, and orderPOD is
            // sent later only after the images have gone.
            var orderDelivered = new OrderStatus(orderNumber, true, null);
            var orderPOD = new OrderStatus(orderNumber, null, true);

            // Both statuses are flagged external only when the type passed in equals the
            // scan-track credit note code.
            orderDelivered.IsExternalDocument = documentTypeId == SCANTRACKCREDITNOTE;
            orderPOD.IsExternalDocument = documentTypeId == SCANTRACKCREDITNOTE;

            return Task.Run(async () =>
            {
                // Any type other than the resolved Order or ExternalDocument ids skips status
                // handling and only sends images and the note.
                if (documentTypeId != documentTypeImpl.DocumentTypeEnum("Order") && documentTypeId != documentTypeImpl.DocumentTypeEnum("ExternalDocument"))
                {
                    if (await SendImages(session, images, documentTypeId, documentService, orderNumber))
                    {
                        // The note result is not checked; the page is popped after a successful
                        // image send either way.
                        await SendMobileNote();

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await SetProcessingAsync(false);

                            // The pop happens only if this page is still the current page, so it
                            // does not navigate away from a page the user has opened since.
                            if (VelroDexApplication.CurrentPage == this)
                                await PopOnNavigation();

                            tcs.SetResult(true);
                        });
                    }
                    else
                    {
                        // On image failure no alert is shown here; the flag makes SendData return
                        // false.
                        errorIsAlreadyShown = true;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await SetProcessingAsync(false);

                            tcs.SetResult(true);
                        });
                    }
                }
                else
                {
                    // As for the documents above, the status goes to the local queue when the session
                    // is offline or the device has no network.
                    if (!session.IsConnected || Connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        // Offline status sends go to the local queue stored in the app's local
                        // database.
                        orderConfirmation = new OrderConfirmationLocalDB(app.LocalDatabaseName); ;
                    }

                    if (app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.NoChangeStatus && app.AllowDeliveryStatusChanges && VelroDexApplication.CurrentPage is ImageLoadLayoutPage)
                    {
                        // MarkAsDelivered is taken from the caller only when status changes are
                        // allowed and the current page is an ImageLoadLayoutPage.
                        orderDelivered.MarkAsDelivered = isDelivered;
                    }

                    // Send the Order Status Marked As Delivered
                    Tuple<string, bool> wsTupleError = await SendOrderStatus(orderDelivered, orderConfirmation, false);
                    // With three string arguments, overload resolution picks the one-button
                    // WaitForAlert, so this blocks until the alert is dismissed.
                    if (wsTupleError?.Item2 ?? false) // Error & Network
                        await WaitForAlert(SendImageMessageErrorTitle, wsTupleError.Item1, "OK");
                    // Trace: null gives "", (msg, true) gives "" because the network message was
                    // just shown, and (msg, false) keeps msg as the service error.
                    errorMessage = wsTupleError == null ? string.Empty : wsTupleError.Item2 ? string.Empty : wsTupleError.Item1; //Gets the error Message , NOTE that this is not network errors

                    bool isPaymentOutstandingError = errorMessage.EqualsNoCase(DeliveryApp.PAYMENT_OUTSANDING_ERROR);
                    bool ommitChangeStatus = errorMessage == OMMIT_CHANGE_STATUS_RESULT;

                    // Because && binds tighter than ||, Ommit always clears the error, while
                    // payment outstanding clears it only if the user taps Yes. The .Result call
                    // blocks this background thread until the prompt is answered.
                    if (isPaymentOutstandingError && WaitForAlert("Send images?", MSG_PAYMENT_OUTSTANDING_PROMPT, "Yes", "No").Result || ommitChangeStatus)
                        errorMessage = string.Empty;

                    /* Send Order Images and status if there's not a  PaymentOutstandingError */
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        // When the session is offline or REST services are missing, images go
                        // through orderConfirmation, which may be the local queue; otherwise they
                        // go through the document service chosen above.
                        var dataManager = !session.IsConnected || !app.IsRestDocumentServicesAvailable ?
                            (IConfirmationDataManager)orderConfirmation : documentService;

                        var imagesSent = await SendImages(session, images, documentTypeId, dataManager, orderNumber);

                        // A false result from SendImages means the images were not sent. The error is
                        // treated as handled, so the error alert and navigation below are skipped
                        // unless the page has switched to saving locally.
                        errorIsAlreadyShown = !imagesSent;

                        // With standalone journey planner functionality on, neither the
                        // proof-of-delivery status nor the note is sent.
                        if (imagesSent && !app.EnableStandaloneJourneyPlannerFunctionality)
                        {
                            var statusError = await SendStatus(imagesSent, orderPOD, orderConfirmation, wsTupleError, isPaymentOutstandingError);

                            if (statusError == string.Empty)
                                await SendMobileNote();
                            else
                                errorMessage = statusError;
                        }
                    }

                    // Final UI step: it clears processing, then pops the page on success or alerts
                    // on error, and completes tcs in every branch.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await SetProcessingAsync(false);

                        if (!errorIsAlreadyShown || HasChangedToSaveLocally)
                        {
                            HasChangedToSaveLocally = false;
                            if (VelroDexApplication.CurrentPage == this)
                            {
                                if (string.IsNullOrEmpty(errorMessage)) //properly stored images
                                    await PopOnNavigation();
                                else
                                {
                                    // A payment outstanding error that the user declined shows no
                                    // alert and leaves the page open, and SendData returns false.
                                    if (!isPaymentOutstandingError)
                                    {
                                        await Alert.DisplayCustomAlert(SendImageMessageErrorTitle, errorMessage, "OK");

                                        app.DocumentType = documentTypeId;
                                        app.DocumentNumber = orderNumber;
                                        DataErrorSent?.Invoke(this, null);
                                    }
                                }
                            }
                        }

                        tcs.SetResult(true);
                    });
                }

                // errorMessage is read only after the UI step completes, so the return value
                // matches what that step decided.
                await tcs.Task;
                return (string.IsNullOrEmpty(errorMessage) && !errorIsAlreadyShown);
            });
        }

        /// <summary>
        /// Sends the proof-of-delivery status and returns its message. Trace of the result: null
        /// gives "", (msg, true) gives msg, and (msg, false) gives "".
        /// </summary>
        private async Task<string> SendStatus(bool imagesSent, OrderStatus orderPOD, IOrderConfirmation orderConfirmation, 
            Tuple<string, bool> wsTupleError, bool isPaymentOutstandingError)
        {
            string res = string.Empty;
            // wsTupleError is null when the first status send returned nothing; the
            // proof-of-delivery status is then not sent.
            bool ommitChangeStatus = wsTupleError?.Item1 == OMMIT_CHANGE_STATUS_RESULT;
            // The status is sent only when the images went through, the first send returned a
            // non-network result, the payment outstanding error was not raised and the result was
            // not Ommit.
            if (imagesSent && wsTupleError != null && !wsTupleError.Item2 && !isPaymentOutstandingError && !ommitChangeStatus)
            {
                wsTupleError = await SendOrderStatus(orderPOD, orderConfirmation, false, changeAlreadyAsked: true);
                res = wsTupleError == null ? string.Empty : wsTupleError.Item2 ? wsTupleError.Item1 : string.Empty;
            }

            return res;
        }

        /// <summary>
        /// Returns true when there is no note. Online, the note goes through IMobileNote.AddNote
        /// and succeeds when the response has no errors. Offline, it updates an existing local note
        /// by ID or adds a new one. Exceptions are shown as a toast and give false.
        /// </summary>
        protected virtual async Task<bool> SendMobileNote()
        {
            try
            {
                return await Task.Run(async () =>
                {
                    bool success = false;

                    if (MobileNote == null)
                        return true;

                    // A null NoteText is replaced with an empty string before the note is saved.
                    if (MobileNote?.NoteText == null)
                        MobileNote.NoteText = "";

                    if(Session.IsConnected)
                        success = !(await ((IMobileNote)this).AddNote(MobileNote)).HasErrors;
                    else
                    {
                        var localDB = new VelroDexDeliveryLocalDB();
                        if (await localDB.NoteExists(MobileNote.MobileNoteID))
                            success = await localDB.UpdateNote(MobileNote);
                        else
                            success = await localDB.AddNote(MobileNote);
                    }
                    return success;
                });
            }
            catch (AggregateException ex)
            {
                await Alert.DisplayToastMessage(ex.Flatten().GetExceptionMessage());
            }
            catch (Exception ex)
            {
                await Alert.DisplayToastMessage(ex.Message);
            }
            return false;
        }


        /// <summary>
        /// Reuses the existing note or creates one for the current user and DocumentTypeID. A local
        /// ID is assigned when the ID is 0, so offline storage can find the note later. The finally
        /// block clears processing even if opening the page fails.
        /// </summary>
        protected async void OnAddNotesClicked(object sender, EventArgs e)
        {
            try
            {
                var localDB = new VelroDexDeliveryLocalDB();

                // OnMobileNotesChanged receives the edited note back from NotesPage.
                MobileNote = MobileNote ?? new MobileNote(app.Username, string.Empty, DocumentTypeID);
                if (MobileNote.MobileNoteID == 0)
                    MobileNote.MobileNoteID = await localDB.GetNextAvailableMobileNoteID(); 
                MobileNote.DocumentID = DocumentID;

                var page = new NotesPage(MobileNote);
                page.MobileNotesChanged += OnMobileNotesChanged;

                await PushOnNavigation(page);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// An empty prefix returns the current documentTypeId field, which the local variable
        /// shadows. A non-empty prefix is looked up in the local database, and an unknown prefix or
        /// unmapped ObjectType leaves -1 and throws.
        /// </summary>
        internal virtual int GetDocumentTypeIDByPrefix(string documentTypePrefix)
        {
            var documentTypeId = -1;
            if (!string.IsNullOrEmpty(documentTypePrefix))
            {
                var VelroDexDeliveryLocalDB = new VelroDexDeliveryLocalDB();
                var deliveryDocumentType = VelroDexDeliveryLocalDB.GetScanTrackDocumentTypeByPrefixCode(DeliveryApp.Instance.LocalDatabaseName, documentTypePrefix);
                if (deliveryDocumentType != null)
                {
                    switch (deliveryDocumentType.ObjectType)
                    {
                        case SCANTRACKSALESORDER:
                            documentTypeId = DOCUMENTTYPEORDER;
                            break;
                        case SCANTRACKCREDITNOTE:
                            documentTypeId = DOCUMENTTYPECREDITNOTE;
                            break;
                        case SCANTRACKCUSTOMERRETURN:
                            documentTypeId = DOCUMENTTYPECUSTOMERRETURN;
                            break;
                        case SCANTRACKPURCHASEORDER:
                            documentTypeId = DOCUMENTTYPEPURCHASEORDER;
                            break;
                        case SCANTRACKTRANSFER:
                            documentTypeId = DOCUMENTTYPETRANSFER;
                            break;
                        case SCANTRACKWORKORDER:
                            documentTypeId = DOCUMENTTYPEWORKORDER;
                            break;
                        case SCANTRACKSUPPLIERRETURN:
                            documentTypeId = DOCUMENTTYPESUPPLIERRETURN;
                            break;
                        case SCANTRACKJOURNEY:
                            documentTypeId = DOCUMENTTYPEJOURNEYMANIFEST;
                            break;
                    }
                }
                if (documentTypeId <= 0)
                {
                    throw new InvalidOperationException("The document type read by the scanner was not found in Scan Track.");
                }
            }
            else
            {
                documentTypeId = this.documentTypeId;
            }

            return documentTypeId;
        }

        /// <summary>
        /// Runs on the main thread, and the caller awaits completion; any exception is moved onto
        /// tcs and rethrown to the caller. If the lookup throws, an alert is shown and
        /// documentTypeId keeps its earlier value.
        /// </summary>
        protected async Task ProcessDocument(bool isAValidNumber, int documentNumber, string documentTypePrefix, IDocumentType dependencyDocumentType, VelroDexPicker documentTypePicker, Grid switchGrid = null)
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (isAValidNumber)
                    {
                        try
                        {
                            documentTypeId = GetDocumentTypeIDByPrefix(documentTypePrefix);
                        }
                        catch (InvalidOperationException ex)
                        {
                            await Alert.DisplayCustomAlert("Document Type Not Found", ex.Message, "OK");
                        }

                        //select the item in picker, getting it's index in the view
                        var indexOfDocumentTypeInPicker = (documentTypeId > 0) ?
                            documentTypeId == DOCUMENTTYPEJOURNEYMANIFEST
                            ? documentTypePicker.Items.IndexOf(app.JourneyNaming)
                            : documentTypePicker.Items.IndexOf(dependencyDocumentType.DocumentTypeString(documentTypeId)) : documentTypeId;

                        //in case it does not exist add the first one as default
                        if (indexOfDocumentTypeInPicker < 0)
                        {
                            // An id the picker does not list falls back to the first picker entry,
                            // with a toast only when a real type was read. First() throws on an
                            // empty ItemsSource, and that exception reaches the caller through
                            // tcs.
                            indexOfDocumentTypeInPicker = 0;

                            var description = documentTypePicker.ItemsSource.Values.First();

                            if (documentTypeId > 0)
                            {
                                await Alert.DisplayToastMessage($"The document type read by the scanner cannot be selected on this screen. Using {description} instead ");
                            }
                            documentTypeId = documentTypePicker.ItemsSource.Keys.First();
                        }
                        documentTypePicker.SelectedIndex = indexOfDocumentTypeInPicker;

                        // The number is stored on the app only for a valid entry; an invalid one
                        // shows a toast and changes nothing.
                        app.DocumentNumber = documentNumber;
                    }
                    else
                    {
                        await Alert.DisplayToastMessage("Invalid document number, please enter a valid document number");
                    }

                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            await tcs.Task;
        }

        protected void SaveDocumentTypeAndNumber(bool isAValidNumber, int documentNumber)
        {
            if (isAValidNumber)
            {
                // The type is always stored as an order, whatever documentTypeId holds.
                app.DocumentType = DOCUMENTTYPEORDER;
                app.DocumentNumber = documentNumber;
            }
        }

        protected virtual void SetTextNotesButton(VelroDexButton velroDexButton)
        {
            if (velroDexButton != null)
            {
                // "Edit Note" appears only when the note has text other than whitespace.
                velroDexButton.Text = MobileNote != null && !string.IsNullOrEmpty(MobileNote.NoteText?.Trim()) ? "Edit Note" : "Add Note";
            }
        }

        /// <summary>
        /// Examples: "ORDER-2345" gives prefix "ORDER" and 2345; "123" gives prefix "" and 123;
        /// "-5" gives prefix "" and 5; "0" or "A-B" is invalid, because the number must parse and
        /// be greater than zero.
        /// </summary>
        protected internal void ParseEnteredText(string enteredText, out bool isAValidNumber, out int documentNumber, out string documentTypePrefix)
        {
            if (enteredText == null)
                enteredText = string.Empty;

            var eleteredNumberArray = enteredText.Split('-');
            // With more than one part, the second part is the number and any further parts are
            // ignored.
            string numberString = eleteredNumberArray.Length > 1 ? eleteredNumberArray[1] : eleteredNumberArray[0];

            isAValidNumber = int.TryParse(numberString, out documentNumber) && documentNumber > 0;
            documentTypePrefix = eleteredNumberArray.Length > 1 ? eleteredNumberArray[0] : "";
        }

        //for pages that do not have document types to worry about
        /// <summary>
        /// Takes a string and parses the document number out of the string.  The
        /// string can be just the number, or a document type ID followed by the
        /// number (i.e. ORDER-2345)
        /// </summary>
        /// <param name="enteredText">The string.</param>
        /// <param name="isAValidNumber">Whether the document number is valid.</param>
        /// <param name="documentNumber">The document number.</param>
        protected internal void ParseEnteredText(string enteredText, out bool isAValidNumber, out int documentNumber)
        {
            ParseEnteredText(enteredText, out isAValidNumber, out documentNumber, out string _);
        }

        protected void OnMobileNotesChanged(object sender, MobileNotesChangedEventArgs e)
        {
            MobileNote = e.NewMobileNote;
            // If the sender is not a VelroDexButton, null is passed and the button text is left as
            // it is.
            SetTextNotesButton(sender as VelroDexButton);
        }

        /// <summary>
        /// Turns processing on and writes the scan result into the entry. The callback runs only
        /// when text came back. If the callback throws, the await rethrows, so the final
        /// SetProcessingAsync(false) is skipped.
        /// </summary>
        protected async Task ScanAsync<TEntry>(TEntry entry, IBarCode barcodeDepSvcImpl, Action callback) where TEntry : Entry
        {
            var completionTask = new TaskCompletionSource<bool>();

            await SetProcessingAsync(true);

            entry.Text = await barcodeDepSvcImpl.ScanCode(false);

            if (!string.IsNullOrEmpty(entry.Text))
            {
                try
                {
                    // The callback runs synchronously (Delegate.BeginInvoke is not supported on .NET), then
                    // sets the task result; an exception is moved onto completionTask so the await below rethrows it.
                    callback();
                    completionTask.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    completionTask.SetException(ex);
                }
            }
            else
            {
                completionTask.SetResult(false);
            }

            await completionTask.Task;

            await SetProcessingAsync(false);
        }
        /// <summary>
        /// The toast appears only when this page is current and the last logon succeeded. None
        /// gives the offline message, and any other access value gives the restored message.
        /// </summary>
        protected override async void OnNetworkStateChanged(object sender, ConnectivityChangedEventArgs e)
        {
            await CheckNetwork();

            async Task CheckNetwork()
            {
                if (VelroDexApplication.CurrentPage != null &&
                    VelroDexApplication.CurrentPage == this &&
                    VelroDexApplication.CurrentPage is VelrodexDeliveryOrderPage &&
                    Session.LastLogonResult == LogonResult.AuthenticationSuccess)
                {
                    string message = e.NetworkAccess == NetworkAccess.None ?
                        CONNECTION_CHANGED_MSG : "Connection has been restored";
                    await Alert.DisplayToastMessage(message);
                }
            }
        }


        /// <summary>
        /// Adds an image to current document from camera
        /// </summary>
        /// <param name="documentID">This can be either the they document's ID or it's number</param>        
        /// <returns></returns>
        public static async Task<int> AddImageToDocumentFromCamera(IPhotoCamera dependencySvcCamera, string documentID, int totalImages = 0, string documentType = "", IList<ConfirmationImage> images = null)
        {
            if (images == null)
                images = new List<ConfirmationImage>();

            var takePictures = true;

            try
            {
                while (takePictures)
                {
                    ConfirmationImage image = await dependencySvcCamera.TakePictureAsync();

                    //image will be null when the user cancels the request
                    if (image != null)
                        images.Add(image);

                    // Cameras that implement IDeviceCamera report the count through
                    // GetImagesCount; others use ImagesFromCamera.
                    var imagesCount =  dependencySvcCamera is IDeviceCamera deviceCamera ? deviceCamera.GetImagesCount() : dependencySvcCamera.ImagesFromCamera;
                    bool imagesCountUnchanged = imagesCount == totalImages;

                    totalImages = imagesCount;

                    //prepare message
                    string ndString = string.IsNullOrEmpty(documentID) ? string.Empty : " " + documentID;
                    string docType = documentType ?? String.Empty;
                    // With ID "123" and type "Order", the prompt reads "for Order 123 ? "; with no
                    // ID it reads "for this Order ? ".
                    string docString = " " + docType + ndString + " ";
                    string notIdSelected = string.IsNullOrEmpty(documentID) ? " this" : string.Empty;

                    if ((totalImages > 0 && !imagesCountUnchanged) && DeliveryApp.Instance.PromptForAdditionalPhotos)
                    {
                        takePictures = await Alert.DisplayAlertPrompt(
                        VelroDexApplication.CurrentPage.Title,
                        "Would you like to add another photo for" + notIdSelected + docString + "? ", "Yes", "No");
                    }
                    else
                    {
                        takePictures = false;
                    }

                }

            }
            catch (TaskCanceledException)
            {
                //no image because user cancelled
            }

            return totalImages;

        }


        /// <summary>
        /// Adds an image from library
        /// </summary>
        /// <param name="dependencySvcCamera">Dependency service</param>
        /// <returns></returns>
        public static async Task<IList<ConfirmationImage>> AddImagesToDocumentFromLibrary(IPhotoCamera dependencySvcCamera)
        {
            // The result comes from whichever of Cancelled or ImagesAdded fires first;
            // TrySetResult ignores later events. A cancellation exception from SelectImageAsync is
            // swallowed, and the method then waits for one of those events.
            var completionSource = new TaskCompletionSource<IList<ConfirmationImage>>();

            var images = new List<ConfirmationImage>();

            dependencySvcCamera.Cancelled += (s, e) =>
            {
                if (DeliveryApp.Instance.WorkingPage is VelroDexContentPage contentPage)
                    contentPage.Processing = false;

                completionSource.TrySetResult(images);
            };

            dependencySvcCamera.ImagesAdded += (s, e) =>
            {
                foreach (ConfirmationImage img in e)
                    images.Add(img);

                completionSource.TrySetResult(images);
            };

            try
            {
                await dependencySvcCamera.SelectImageAsync();
            }
            catch (TaskCanceledException)
            {
            }

            return await completionSource.Task;
        }

        /// <summary>
        /// The data manager is checked in this order: IDocument, then IDocumentService, then
        /// IOrderConfirmation, and the first match wins. The IDocumentService call sends neither
        /// the type nor the order number. Any other manager throws.
        /// </summary>
        protected virtual async Task<string> SendImage(int type, ConfirmationImage image, IConfirmationDataManager dataManager, int orderNumber)
        {
            return await Task.Run(async () =>
            {
                var returnMessage = string.Empty;

                var session = Session;

                if (dataManager is IDocument document)
                {
                    returnMessage = await document.AddTypedConfirmationImage(session.UserID, app.ApplicationCode, session.AuthenticationToken, type, orderNumber, image);
                }
                else if (dataManager is IDocumentService documentSvc)
                {
                    returnMessage = await documentSvc.AddConfirmationImage(session.UserID, image);
                }
                else if (dataManager is IOrderConfirmation orderConfirmation)
                {
                    returnMessage = await orderConfirmation.AddTypedConfirmationImage(session.UserID, app.ApplicationCode, session.AuthenticationToken, type, orderNumber, image);
                }
                else
                {
                    throw new Exception("Unable to Cast to Document | OrderConfirmation ");
                }

                return returnMessage;
            });
        }

        /// <summary>
        /// Images are sent one at a time, and the first exception stops the rest. Return messages
        /// are ignored, and an empty list gives true.
        /// </summary>
        protected virtual async Task<bool> SendImages(ISession session, List<ConfirmationImage> images, int type, IConfirmationDataManager dataManager, int orderNumber)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    foreach (ConfirmationImage image in images)
                    {
                        string returnMessage = await SendImage(type, image, dataManager, orderNumber);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // A WebException gives false, which callers read as a send failure. Any
                    // other exception also gives false.
                    if (ex is WebException)
                    {
                        return false;
                    }
                }
                return false;

            });
        }

        /// <summary>
        /// Posts a one-button alert to the main thread and then blocks on task.Result until it is
        /// dismissed. The result is always true.
        /// </summary>
        protected virtual async Task<bool> WaitForAlert(string title, string message, string button)
        {
            var tcs = new TaskCompletionSource<bool>();
            Task<bool> task = tcs.Task;

            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Alert.DisplayCustomAlert(title, message, button);
                    tcs.TrySetResult(true);
                });
            });

            return task.Result;
        }

        /// <summary>
        /// Same blocking pattern as the one-button alert, but it returns the user's choice: true
        /// for okButton, false for cancelButton.
        /// </summary>
        protected virtual async Task<bool> WaitForAlert(string title, string message, string okButton = "OK", string cancelButton = "Cancel")
        {
            var tcs = new TaskCompletionSource<bool>();
            Task<bool> task = tcs.Task;

            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var isOkResult = await Alert.DisplayAlertPrompt(title, message, okButton, cancelButton);
                    tcs.TrySetResult(isOkResult);
                });
            });

            return task.Result;
        }
        protected override void OnResolvingFocus()
        {
            // Uses the entry assigned by the derived page.
            orderNumberEntry.SetFocus();
        }
    }
}
