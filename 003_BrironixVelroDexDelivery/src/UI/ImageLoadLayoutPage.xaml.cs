/*
 * Lets the user choose a document type, enter or scan a document number and collect images from
 * the camera or the file library, then either send new images against that document or, in edit
 * mode, change one stored confirmation image. The default constructor builds the type picker from
 * app settings, restores the last number kept on the app and wires every handler. The two-argument
 * constructor runs it first, then loads the stored image, its order status and its note. Typing in
 * the number entry keeps the OK button and the app's saved number and type in step. All saving
 * happens in OnOkButtonClicked, and both cancel and back go through OnCancelClicked.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.UI.Behaviors;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageLoadLayoutPage : VelrodexDeliveryOrderPage
    {
        /// <summary>
        /// Local database helper created in the constructor; the edit-mode note read and some save
        /// paths use it, while other paths create their own instances.
        /// </summary>
        private VelroDexDeliveryLocalDB velroDexDeliveryLocalDB;

        /// <summary>
        /// Resolves the camera service through DependencyService; being virtual, a derived page can
        /// supply another implementation. It is called near the end of the constructor, after the
        /// handlers are attached.
        /// </summary>
        protected virtual IDeviceCamera GetCameraObject()
        {
            return DependencyService.Get<IDeviceCamera>();
        }

        /// <summary>
        /// Field initializer, so the app object is ready before the constructor body reads its
        /// settings.
        /// </summary>
        private DeliveryApp app = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>();

        private IDeviceCamera deviceCamera;
        private IDocumentType documentTypeImpl;
        private IBarCode barcodeDepSvcImpl;
        /// <summary>
        /// Set only in edit mode; true when both the REST document services are available and the
        /// stored image is a signature, and it drives the mandatory signee name check on OK.
        /// </summary>
        private bool isSignature;
        /// <summary>
        /// Signee name as loaded from the database; OK writes the name back only when the entry
        /// differs from it.
        /// </summary>
        private string originalSigneeName;
        /// <summary>
        /// Document number the edited image was stored under; OK compares the entered number with
        /// it to decide whether the image must be moved.
        /// </summary>
        private int originalOrderNumber;

        /// <summary>
        /// Kept apart from the camera service's own images, and merged with them by GetImagesCount
        /// and GetImagesList.
        /// </summary>
        private List<ConfirmationImage> takenPictures;

        public ImageLoadLayoutPage()
        {
            InitializeComponent();

            InitializeGrid(SwitchGrid);

            velroDexDeliveryLocalDB = new VelroDexDeliveryLocalDB();
            takenPictures = new List<ConfirmationImage>();
            string displayname = string.Empty;

            Processing = false;
            Title = "Add Images";
            imageStackLayout.IsVisible = false;

            // Maps type id to display name and becomes the picker's items; the indexer at the end
            // of the loop overwrites a repeated id instead of throwing.
            Dictionary<int, string> documentType = new Dictionary<int, string>();

            List<string> supportedDocumentType = new List<string>();

            orderNumberImage.Placeholder = app.EnableStandaloneJourneyPlannerFunctionality
                                           ? (app.AdvancedOptions.ExternalDocumentNaming + " number")
                                           : "Order Number";
            // In standalone journey planner mode the picker offers only the external document name
            // and is locked; otherwise the list grows with each enabled scan-track setting.
            if (app.EnableStandaloneJourneyPlannerFunctionality)
            {
                supportedDocumentType.Add(app.AdvancedOptions.ExternalDocumentNaming);
                documentTypePicker.IsEnabled = false;
            }
            else
            {
                supportedDocumentType.Add("Order");
                supportedDocumentType.Add("CreditNote");
                if (app.ScanTrackDocumentForCustomerReturns && !app.CreditUseCustomerCreditsForCustomerReturns)
                    supportedDocumentType.Add("CustomerReturn");
                if (!string.IsNullOrEmpty(app.JourneyNaming))
                    supportedDocumentType.Add(app.JourneyNaming);
                if (app.ScanTrackDocumentForPurcharseOrders)
                    supportedDocumentType.Add("PurchaseOrder");
                if (app.ScanTrackDocumentForTransfers)
                    supportedDocumentType.Add("StockTransfer");
                if (app.ScanTrackDocumentForWorkOrders)
                    supportedDocumentType.Add("WorksOrder");
                if (app.ScanTrackDocumentForSupplierReturns)
                    supportedDocumentType.Add("SupplierReturn");
            }
            documentTypeImpl = DependencyService.Get<IDocumentType>();
            barcodeDepSvcImpl = DependencyService.Get<IBarCode>();


            // The journey name is checked first and gets key 13, then the external document name
            // gets key 14, and anything else is resolved through the document type service. For
            // example, "CreditNote" becomes whatever id DocumentTypeEnum returns, with its display
            // string as the value.
            foreach (string d in supportedDocumentType)
            {
                int typeid = 0;

                if (d == app.JourneyNaming)
                {
                    typeid = 13;
                    displayname = app.JourneyNaming;
                }
                else if (d == app.AdvancedOptions?.ExternalDocumentNaming)
                {
                    typeid = 14;
                    displayname = app.AdvancedOptions.ExternalDocumentNaming;
                }
                else
                {
                    typeid = documentTypeImpl.DocumentTypeEnum(d);
                    displayname = documentTypeImpl.DocumentTypeString(typeid);
                }
                documentType[typeid] = displayname;
            }
            documentTypePicker.ItemsSource = documentType;
            documentTypePicker.SelectedIndexChanged += OnPickerSelectedIndexChanged;

            // Restores the last number kept on the app. Example: DocumentNumber 1234 with type 13
            // fills "1234" and selects the journey entry. Because the index-changed handler is
            // already attached above, a change of SelectedIndex here can run
            // OnPickerSelectedIndexChanged, which resets documentTypeId from the selected key.
            // IndexOf gives -1 when the display string is absent.
            if (app.DocumentNumber > 0 && !app.ClearTransactionNumAfterSend)
            {
                orderNumberImage.Text = app.DocumentNumber.ToString();
                documentTypeId = app.DocumentType;

                if (app.DocumentType == 13)
                {
                    documentTypePicker.SelectedIndex = documentTypePicker.Items.IndexOf(app.JourneyNaming);
                }
                else if (app.DocumentType == 14 || app.EnableStandaloneJourneyPlannerFunctionality)
                {
                    documentTypePicker.SelectedIndex = 0;
                }
                else
                {
                    documentTypePicker.SelectedIndex = documentTypePicker.Items.IndexOf(documentTypeImpl.DocumentTypeString(documentTypeId));
                }
            }
            else
            {
                // No usable saved number, so the entry is cleared and the first picker item is
                // selected.
                orderNumberImage.Text = string.Empty;
                documentTypeId = 0;
                documentTypePicker.SelectedIndex = documentTypeId;
            }

            scanButton.Clicked += OnScanButtonClicked;
            cameraButton.Clicked += OnCameraButtonClicked;
            filesButton.Clicked += OnFilesButtonClicked;
            okButton.Clicked += OnOkButtonClicked;
            cancelButton.Clicked += OnCancelClicked;
            orderNumberImage.TextChanged += OnOrderNumberImageTextChanged;
            orderNumberImage.Completed += OnOrderNumberImageCompleted;
            deviceCamera = GetCameraObject();

            bool isVisible = app.AllowDeliveryStatusChanges
                             && app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled;
            // The status switch can show only for document type 4 or in standalone mode, and even
            // then only when both delivery status settings allow changes.
            SwitchGrid.BindingContext = documentTypeId == 4 || app.EnableStandaloneJourneyPlannerFunctionality
                                        ? new SalesOrderStatus(isVisible)
                                        : new SalesOrderStatus();
            addNotes.Clicked += OnAddNotesClicked;

            // When the base page reports a send error, the number is reselected so it can be
            // retyped at once.
            DataErrorSent += OnSendDataError;
            signeeNameEntry.Keyboard = Keyboard.Default;
            orderNumberImage.InstantSoftKeyboard = false;
            // Hands the number entry to the base page through orderNumberEntry.
            orderNumberEntry = orderNumberImage;
        }

        /// <summary>
        /// Filled only in edit mode, from the local database's order status for the edited number.
        /// </summary>
        private OrderStatus Order { get; set; }

        /// <summary>
        /// The stored image being edited; null outside edit mode or when the lookup finds nothing.
        /// </summary>
        private ConfirmationImage Image { get; set; }

        /// <summary>
        /// Runs the full default setup first, then applies the update flag and binding context
        /// before reading values shown on the page.
        /// </summary>
        public ImageLoadLayoutPage(bool isUpdateMode, object bindingContext) : this()
        {
            this.IsUpdate = isUpdateMode;
            this.BindingContext = bindingContext;
            bool isANumber;

            int orderNumber;
            ParseEnteredText(orderNumberImage.Text, out isANumber, out orderNumber);

            // originalOrderNumber is still 0 at this point, so this branch is taken whenever
            // IsUpdate is true.
            if (IsUpdate && originalOrderNumber == 0)
            {
                this.Title = "Edit Images";
                DependencyService.Get<INavigationPage>().SetNavigationTitle(this.Title);
                this.imageStackLayout.IsVisible = true;
                // Editing changes an existing image, so only a valid number is needed to enable
                // OK, and adding new images is switched off.
                okButton.IsEnabled = isANumber;

                cameraButton.IsEnabled = false;
                filesButton.IsEnabled = false;
                this.imagesLabel.Text = "Image num: ";
                this.imageFrame.IsVisible = true;
                this.documentTypePicker.IsEnabled = false;

                int imgCount;
                // The image number and document type come from the text of page elements after the
                // binding context is set; a failed parse leaves 0.
                int.TryParse(imagesCount?.Text, out imgCount);

                int.TryParse(documentType.Text, out documentTypeId);

                documentTypePicker.SelectedIndex = documentTypeId == 13
                                                   ? documentTypePicker.Items.IndexOf(app.JourneyNaming)
                                                   : documentTypePicker.Items.IndexOf(documentTypeImpl.DocumentTypeString(documentTypeId));

                originalOrderNumber = orderNumber;
                var ldm = new VelroDexDeliveryLocalDB();
                // The stored image is found by database name, document number, image number and
                // document type together.
                Image = ldm.GetConfirmationImage(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, orderNumber, imgCount, documentTypeId);

                if (Image != null)
                {
                    byte[] imageData = Image.ImageData; //To avoid accessing the ImageData form Image.
                    ImageFromDB.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageData));
                    signeeNameEntry.Text = Image.SigneeName;
                    originalSigneeName = Image.SigneeName;
                    isSignature = app.IsRestDocumentServicesAvailable && Image.IsSignature;
                    signeeNameFrame.IsVisible = isSignature;
                }

                // The order status is loaded even when no image was found.
                Order = ldm.GetOrderStatus(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, orderNumber);

                bool isVisible = app.AllowDeliveryStatusChanges
                                 && app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled;
                // The switch starts from the stored MarkAsDelivered, with null counting as false.
                // Example: type 4, isVisible true and MarkAsDelivered null gives a visible switch
                // set to false; with isVisible false the constructor chain keeps the default true.
                SwitchGrid.BindingContext =
                    documentTypeId == 4 && Order != null
                    ? new SalesOrderStatus(isVisible, Order.MarkAsDelivered.HasValue && Order.MarkAsDelivered.Value)
                    : new SalesOrderStatus();

                // The note is fetched only when the stored image was found, by blocking on Result.
                if (Image != null)
                    MobileNote = velroDexDeliveryLocalDB.GetNote(Image.MobileNoteID).Result;
                // Refreshes the notes button so it reflects the note just loaded.
                SetTextNotesButton(addNotes);
            }
            else
            {
                // A new entry needs a numeric document number and at least one image from either
                // source before OK is allowed.
                okButton.IsEnabled = isANumber && GetImagesCount() > 0;
            }
        }

        /// <summary>
        /// Exposes the stored int id to the base page by casting it to the DocumentType enum.
        /// </summary>
        protected override DocumentType DocumentTypeID => (DocumentType)documentTypeId;

        /// <summary>
        /// The base page receives the raw entry text, not the parsed number.
        /// </summary>
        protected override string DocumentID => orderNumberImage.Text;

        /// <summary>
        /// Counts the camera service's images plus takenPictures; both count the same sources as
        /// GetImagesList.
        /// </summary>
        private int GetImagesCount()
        {
            return deviceCamera.GetImagesCount() + takenPictures.Count;
        }

        private List<ConfirmationImage> GetImagesList()
        {
            // Camera service images come first, followed by takenPictures, in a new list.
            return deviceCamera.GetImagesList().Concat(takenPictures).ToList();
        }

        protected override void SetTextNotesButton(VelroDexButton velroDexButton)
        {
            base.SetTextNotesButton(addNotes);
        }

        public override void Dispose()
        {
            // The camera service is disposed before the base page's own disposal.
            deviceCamera.Dispose();
            base.Dispose();
        }

        protected override async void OnAppearing()
        {
            // string.Empty.Equals is false for a null name, so only an empty name in standalone
            // mode opens the configuration dialog; both accepting it and cancelling it close this
            // page through OnCancelClicked.
            if (string.Empty.Equals(app.ExternalDocumentName) && app.EnableStandaloneJourneyPlannerFunctionality)
            {
                var externalDocumentConfigurationDialog = new ExternalDocumentConfigurationDialog();

                externalDocumentConfigurationDialog.AcceptButtonDelegate = async () =>
                {
                    OnCancelClicked(this, EventArgs.Empty);
                };
                await PushDialogAsync(externalDocumentConfigurationDialog, null, DialogMode.Cancelable, null, async () =>
                {
                    OnCancelClicked(this, EventArgs.Empty);
                    await SetProcessingAsync(false);
                });
            }
            else
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    orderNumberImage.SelectAllOnFocus(true);
                }
                // On Android, with no navigation bar, the bar is switched on under the processing
                // overlay, and the 500 ms wait keeps the overlay up while the page redraws.
                if (!NavigationPage.GetHasNavigationBar(this) && Device.RuntimePlatform == "Android")
                {
                    await SetProcessingAsync(true);
                    // Toggling the nav bar forces a refresh on the current page
                    NavigationPage.SetHasNavigationBar(this, true);
                    await Task.Delay(500);
                    await SetProcessingAsync(false);
                }
            }
            // Runs after either branch, so the base appearing logic follows the dialog or the
            // platform adjustments.
            base.OnAppearing();
        }

        public override void PressBackButton()
        {
            // Hardware back follows the same confirm-before-discarding path as the cancel button.
            OnCancelClicked(this, EventArgs.Empty);
        }

        private void OnSendDataError(object sender, EventArgs e)
        {
            orderNumberImage.SelectAllText();
            orderNumberImage.RequestSoftKeyboard();
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // The picker's key is the type id from the dictionary, not the display index. After a
            // change, only type 4 gets the visible status switch.
            documentTypeId = documentTypePicker.SelectedKey;

            bool isVisible = app.AllowDeliveryStatusChanges
                             && app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled;
            SwitchGrid.BindingContext = documentTypeId == 4 ?
                                      new SalesOrderStatus(isVisible) :
                                      new SalesOrderStatus();
        }

        private async void OnOrderNumberImageCompleted(object sender, EventArgs e)
        {
            // Empty text is ignored; otherwise the parsed number goes to the base ProcessDocument
            // along with the picker and switch grid.
            if (!string.IsNullOrEmpty(orderNumberImage.Text))
            {
                bool isANumber;
                int orderNumber;
                string orderNumberString;
                ParseEnteredText(orderNumberImage.Text, out isANumber, out orderNumber, out orderNumberString);
                await ProcessDocument(isANumber, orderNumber, orderNumberString, documentTypeImpl, documentTypePicker, SwitchGrid);
                if (Device.RuntimePlatform == "Android")
                    orderNumberImage.SelectAllText();
            }
        }

        /// <summary>
        /// Runs on every keystroke, so the OK button state and the app's saved number follow the
        /// text. Example: "1234" with ClearTransactionNumAfterSend false stores 1234 and the
        /// current type; "12a" sets DocumentNumber to -1 when clearing is allowed, and because -1
        /// is not above 0 the next page opens empty.
        /// </summary>
        private void OnOrderNumberImageTextChanged(object sender, TextChangedEventArgs e)
        {
            bool isANumber;
            int orderNumber;
            ParseEnteredText(orderNumberImage.Text, out isANumber, out orderNumber);

            if (IsUpdate)
                okButton.IsEnabled = isANumber;
            else
                okButton.IsEnabled = isANumber && GetImagesCount() > 0;

            if (isANumber && (!app.ClearTransactionNumAfterSend))
            {
                app.DocumentType = documentTypeId;
                app.DocumentNumber = orderNumber;
            }
            else
            {
                app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentNumber = -1);
            }
        }

        private async void OnScanButtonClicked(object sender, EventArgs args)
        {
            // The callback runs after the scan has filled the entry, then parses and processes the
            // number the same way as pressing Completed.
            await this.ScanAsync(orderNumberImage, barcodeDepSvcImpl, async () =>
            {
                bool isANumber;
                int orderNumber;
                string orderNumberString;

                ParseEnteredText(orderNumberImage.Text, out isANumber, out orderNumber, out orderNumberString);
                await ProcessDocument(isANumber, orderNumber, orderNumberString, documentTypeImpl, documentTypePicker, SwitchGrid);
                orderNumberImage.SelectAllText();
            });
        }




        [Permission(PermissionsEnum.UseCamera)]
        [Permission(PermissionsEnum.AccessFiles)]
        [Permission(PermissionsEnum.Storage)]
        private async void OnCameraButtonClicked(object sender, EventArgs args)
        {
            // The overlay text is set before the overlay is shown, and the finally block restores
            // both on every outcome.
            ProcessingText = "Awaiting images...";
            await SetProcessingAsync(true);
            try
            {
                int countImg;
                // The next image number is based on the count label; unparsable text counts as 0.
                countImg = int.TryParse(imagesCount.Text, out countImg) ? countImg : 0;
                bool isAValidNumber;
                int documentNumber;

                ParseEnteredText(orderNumberImage.Text, out isAValidNumber, out documentNumber);
                // The camera receives the selected type's display name in lower case, or an empty
                // string when the item is null.
                var docType = (documentTypePicker.Items[documentTypePicker.SelectedIndex])?.ToString()?.ToLower() ?? string.Empty;
                await AddImageToDocumentFromCamera(deviceCamera, DocumentID, countImg, docType);
                imagesCount.Text = GetImagesCount().ToString();
                okButton.IsEnabled = isAValidNumber && deviceCamera.GetImagesCount() > 0;
            }
            catch (Exception e)
            {
                // A TaskCanceledException closes the overlay with no alert; any other error is
                // shown with its message.
                if (!(e is TaskCanceledException))
                    await Alert.DisplayCustomAlert("An error occurred initializing the camera. Please wait a moment and try again. (" + e.Message + ")", "OK");
            }
            finally
            {
                ProcessingText = "Loading...";
                await SetProcessingAsync(false);
            }
        }

        [Permission(PermissionsEnum.Storage)]
        [Permission(PermissionsEnum.AccessFiles)]
        [Permission(PermissionsEnum.ReadFiles)]
        private async void OnFilesButtonClicked(object sender, EventArgs args)
        {
            ProcessingText = "Awaiting images...";
            await SetProcessingAsync(true);
            try
            {
                // Library images are added first; the number is parsed only afterwards, so the
                // count and OK state include the new images.
                await AddImagesToDocumentFromLibrary(deviceCamera);
                int documentNumber;
                bool isANumber;
                ParseEnteredText(orderNumberImage.Text, out isANumber, out documentNumber);
                int imgCount = GetImagesCount();
                okButton.IsEnabled = isANumber && imgCount > 0;
                imagesCount.Text = imgCount.ToString();
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    await Alert.DisplayCustomAlert("File Access Permission Denied", "Failed to access the camera files. (" + e.Message + ")", "OK");
            }
            finally
            {
                ProcessingText = "Loading...";
                await SetProcessingAsync(false);
            }
        }

        private async void OnCancelClicked(object sender, EventArgs args)
        {
            // The prompt appears only when PromptToConfirmCancel is on and at least one image
            // exists. Answering "Yes" makes hasImages false and the page pops; "No" keeps the page
            // and clears the overlay.
            bool hasImages = app.PromptToConfirmCancel && GetImagesCount() > 0;

            if (hasImages)
                hasImages = !(await Alert.DisplayAlertPrompt("Cancel?", "There is a selected image. Are you sure you want to cancel without saving?", "Yes", "No"));

            if (hasImages)
                await SetProcessingAsync(false);
            else
                await PopOnNavigation(true);
        }

        private async void OnOkButtonClicked(object sender, EventArgs args)
        {
            await SetProcessingAsync(true);

            string localDataBaseName = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName;
            VelroDexDeliveryLocalDB ldm = new VelroDexDeliveryLocalDB();
            VelroDexDeliveryLocalDB localDB = new VelroDexDeliveryLocalDB();
            int documentNumber;
            bool isAValidNumber;
            // Every save path depends on a numeric entry; anything else jumps to the
            // invalid-number alert.
            ParseEnteredText(orderNumberImage.Text, out isAValidNumber, out documentNumber);

            if (isAValidNumber)
            {
                // The number and type are stored on the app before saving, so they survive if the
                // save fails.
                app.DocumentNumber = documentNumber;
                app.DocumentType = documentTypeId;

                bool dataSendSucceed = false;

                if (MobileNote != null)
                {
                    MobileNote.DocumentID = documentNumber.ToString();
                }

                if (IsUpdate)
                {
                    // A null name or a name of only spaces counts as missing.
                    if (isSignature && app.IsSigneeNameMandatory && String.IsNullOrWhiteSpace(signeeNameEntry.Text))
                    {
                        Processing = false;
                        await Alert.DisplayCustomAlert(REQUIRED_SIGNEE_NAME, ENTER_SIGNEE_NAME, "OK");
                        signeeNameEntry.SetFocus();
                        signeeNameEntry.SelectAllText();
                        signeeNameEntry.RequestSoftKeyboard();
                        return;
                    }

                    int imageNumToUpdate;
                    // Image number of the edited row, 0 if the label cannot be parsed.
                    int.TryParse(imagesCount?.Text, out imageNumToUpdate);

                    // UPDATE number of ConfirmationImage
                    if (documentNumber != originalOrderNumber)
                    {
                        ldm = new VelroDexDeliveryLocalDB();
                        var images = GetImagesList();
                        
                        this.Image.OrderNumber = documentNumber;
                        dataSendSucceed = await ldm.UpdateOrderNumberAtConfImage(localDataBaseName, originalOrderNumber, documentNumber, documentTypeId,
                                                              imageNumToUpdate, MobileNote != null ? MobileNote.MobileNoteID : 0);

                        // The status under the old number is read before any deletion, so it can
                        // still be moved afterwards.
                        OrderStatus currentOrderStatus = ldm.GetOrderStatus(localDataBaseName, originalOrderNumber);

                        // Removing Unneccesary OrderStatus
                        if (ldm.GetAllImages().Where(c => c.OrderNumber == originalOrderNumber).Count() == 0)
                        {
                            await ldm.DeleteDeliveryStatusNumber(localDataBaseName, originalOrderNumber);
                        }

                        string title = "Status Update";
                        string message = $"Would you like to change the Status Update from {originalOrderNumber} to {documentNumber}";
                        // A move is offered only when the old number had a status and the new
                        // number has none; the saved copy is the one read before the deletion.
                        bool moveOrderStatus = currentOrderStatus != null && ldm.GetOrderStatus(localDataBaseName, documentNumber) == null;

                        if (moveOrderStatus)
                        {
                            moveOrderStatus = await DisplayAlert(title, message, "Yes", "No");
                        }

                        if (moveOrderStatus)
                        {
                            currentOrderStatus.OrderNumber = documentNumber;
                            await ldm.SaveOrderStatusForJourney(currentOrderStatus);
                        }

                        if (MobileNote != null)
                        {
                            MobileNote.DocumentID = documentNumber.ToString();
                            await localDB.UpdateNote(MobileNote);
                        }

                        // Later steps and any further saves treat the new number as the original.
                        originalOrderNumber = documentNumber;
                    }

                    // UPDATE OrderStatus
                    bool isOrderStatusAvailable = documentTypeId == 4;

                    if (isOrderStatusAvailable)
                    {
                        isOrderStatusAvailable = await ldm.IsOrderStatusAvaiable(localDataBaseName, documentNumber);
                    }

                    if (isOrderStatusAvailable &&
                        app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled &&
                        app.AllowDeliveryStatusChanges)
                    {
                        ldm = new VelroDexDeliveryLocalDB();

                        dataSendSucceed = await ldm.UpdateDeliveryStatus(localDataBaseName, documentNumber, Delivered.IsToggled);
                    }

                    // UPDATE signee name of ConfirmationImage
                    if (signeeNameEntry.Text != originalSigneeName)
                    {
                        ldm = new VelroDexDeliveryLocalDB();
                        dataSendSucceed = await ldm.UpdateSigneeName(localDataBaseName, documentNumber, documentTypeId,
                                                        imageNumToUpdate, signeeNameEntry.Text);
                    }

                    // The note is updated when it already exists and added otherwise; only on
                    // success is its id linked to the image row given by Image's number, image
                    // number and type.
                    if (MobileNote != null)
                    {
                        if (await localDB.NoteExists(MobileNote.MobileNoteID))
                        {
                            dataSendSucceed = await localDB.UpdateNote(MobileNote);
                        }
                        else
                        {
                            dataSendSucceed = await localDB.AddNote(MobileNote);
                        }

                        if (dataSendSucceed)
                        {
                            dataSendSucceed = await localDB.UpdateNoteNumberAtConfImage(app.LocalDatabaseName, Image.OrderNumber, Image.ImageNumber, Image.DocumentType,
                                                                                        MobileNote.MobileNoteID);
                        }
                    }

                    // dataSendSucceed holds only the result of the last step that set it, so an
                    // earlier failure can be hidden by a later success.
                    if (dataSendSucceed && !app.ClearTransactionNumAfterSend)
                    {
                        app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentType = -1);
                        app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentNumber = -1);
                    }

                    // Edit mode leaves the page whatever the save results.
                    await PopOnNavigation(true);
                }
                else
                {
                    var images = GetImagesList();

                    // Each new image is stamped with the chosen type and number; with no note,
                    // each keeps its own MobileNoteID.
                    foreach (ConfirmationImage image in images)
                    {
                        image.DocumentType = documentTypeId;
                        image.OrderNumber = documentNumber;
                        image.MobileNoteID = MobileNote != null ? MobileNote.MobileNoteID : image.MobileNoteID;
                    }

                    // The delivered switch value is sent only for type 4 or standalone mode when
                    // status changes are allowed; otherwise SendData is called without it and with
                    // a different title.
                    if ((documentTypeId == 4 || app.EnableStandaloneJourneyPlannerFunctionality) &&
                        app.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled &&
                        app.AllowDeliveryStatusChanges)
                    {
                        dataSendSucceed = await SendData(documentNumber, images, documentTypeId, "Error sending image", Delivered.IsToggled);
                    }
                    else
                    {
                        dataSendSucceed = await SendData(documentNumber, images, documentTypeId, RESEND_IMAGE_STATUS_LOCATION_TITLE);
                    }

                    // After a successful send, the saved number and type are reset to -1 where the
                    // app allows clearing.
                    if (dataSendSucceed)
                    {
                        app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentType = -1);
                        app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentNumber = -1);
                    }
                }
            }
            else
            {
                Processing = false;
                await Alert.DisplayCustomAlert("Invalid document number", "Please enter a valid document number.", "OK");
            }

            // Reached by every path except the early signee return, so the journey unpaid cash
            // sale flags are reset after both valid and invalid numbers.
            DeliveryApp.Instance.JourneyExcludingUnpaidCashSales = null;
            DeliveryApp.Instance.JourneyPromptOnUnpaidCashSales = null;

            await SetProcessingAsync(false);
        }

        /// <summary>
        /// Stamps the images and sends them like the non-edit OK path, but decides only on type 4
        /// and the two status settings and uses the same title in both branches; isDelivered is
        /// passed only when status changes are allowed.
        /// </summary>
        protected async Task<bool> SendDocumentToLocalDB(List<ConfirmationImage> images, int documentTypeID, int documentNumber, 
                                                         MobileNote mobileNote = null, bool isDelivered = false)
        {
            bool dataSendSucceed = false;
            foreach (ConfirmationImage image in images)
            {
                image.DocumentType = documentTypeID;
                image.OrderNumber = documentNumber;
                image.MobileNoteID = mobileNote != null ? mobileNote.MobileNoteID : image.MobileNoteID;
            }

            if (documentTypeID == 4 &&
                DeliveryApp.Instance.AllowDeliveryChangeOrderStatus != HandheldAllowDeliveryChangeOrderStatus.Disabled &&
                DeliveryApp.Instance.AllowDeliveryStatusChanges)
            {
                dataSendSucceed = await SendData(documentNumber, images, documentTypeID, RESEND_IMAGE_STATUS_LOCATION_TITLE, isDelivered);
            }
            else
            {
                dataSendSucceed = await SendData(documentNumber, images, documentTypeID, RESEND_IMAGE_STATUS_LOCATION_TITLE);
            }

            return dataSendSucceed;
        }

        /// <summary>
        /// Binding context for the delivery switch grid. By default the grid is hidden and
        /// Delivered is on; a true isVisible shows it, and deliveryStatus is applied only when
        /// visible. Example: (false, false) stays hidden with DeliveredValue true.
        /// </summary>
        public class SalesOrderStatus
        {
            public bool IsSwitchGridVisible { get; set; }

            public bool DeliveredValue { get; set; }

            public SalesOrderStatus()
            {
                IsSwitchGridVisible = false;
                DeliveredValue = true;
            }

            public SalesOrderStatus(bool isVisible) : this()
            {
                if (isVisible)
                {
                    IsSwitchGridVisible = isVisible;
                }
            }

            public SalesOrderStatus(bool isVisible, bool deliveryStatus) : this(isVisible)
            {
                if (isVisible)
                {
                    DeliveredValue = deliveryStatus;
                }
            }
        }
    }
}
