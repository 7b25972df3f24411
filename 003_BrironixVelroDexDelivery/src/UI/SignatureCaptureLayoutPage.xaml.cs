/*
 * Lets the user pick a document type, enter or scan a document number, draw a signature and send
 * it as a signature image for that document. The constructor builds the type list from app
 * settings, restores the last-used number and type from app state, and wires the control events.
 * As the number and picker change, the page keeps documentTypeId in step with the picker and
 * app.DocumentNumber and app.DocumentType in step with the entry, so the next opening of the page
 * can restore them. OnOkClicked checks the number, the signature and the signee name, builds one
 * ConfirmationImage and sends it through SendSignature. On phones, orientation changes move
 * controls around outerGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureCaptureLayoutPage : VelrodexDeliveryOrderPage
    {
        /// <summary>
        /// Passed to SendSignature as the error title when the signature is sent from OnOkClicked.
        /// </summary>
        const string ADDING_SIGNATURE_ERROR_TITLE = "Error adding signature";
private Common.Interfaces.ISession session;
        private DeliveryApp app;
        private Common.IDocumentType dependencyDocType;
        private Common.IBarCode dependencyBarcode;
        /// <summary>
        /// Maps a document type key to its display text and is the picker's ItemsSource. Picker
        /// positions match the order in which entries were added, which is why indexes into Keys or
        /// Values are used as SelectedIndex.
        /// </summary>
        private Dictionary<int, string> scanTrackDocumentTypes;
protected override DocumentType DocumentTypeID
        {
            get { return (DocumentType)this.documentTypeId; }
        }

        protected override string DocumentID
        {
            // The raw entry text, not the parsed number, so it may hold a suffix or be empty.
            get { return orderNumberStatus.Text; }
        }

        /// <summary>
        /// The parameterless constructor runs first and may already restore a stored number and
        /// type. Setting Text here fires OnOrderNumberStatusTextChanged while documentTypeId still
        /// holds the earlier selection. The picker changes only when documentType matches a display
        /// description; otherwise the earlier selection stays.
        /// </summary>
        public SignatureCaptureLayoutPage(string documentNumber, string documentType) : this()
        {
            this.orderNumberStatus.Text = documentNumber;
            if (this.scanTrackDocumentTypes.ContainsValue(documentType))
            {
                // The position in Values equals the picker index because the picker lists the same
                // dictionary.
                var types = this.scanTrackDocumentTypes.Values.ToList();
                this.documentTypePicker.SelectedIndex = types.IndexOf(documentType);
            }
        }
public SignatureCaptureLayoutPage()
        {
            InitializeComponent();
            app = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>();
            this.cancelButton.IsEnabled = true;
            Processing = false;
            Title = "Add Signature";
            this.orderNumberStatus.Placeholder = app.EnableStandaloneJourneyPlannerFunctionality ? app.AdvancedOptions.ExternalDocumentNaming + " number" : "Order Number";
            dependencyDocType = DependencyService.Get<IDocumentType>();
            dependencyBarcode = DependencyService.Get<IBarCode>();
            scanTrackDocumentTypes = new Dictionary<int, string>();
            var documentTypes = new List<string>();
            // Standalone journey planner mode offers only the external document type, so the
            // picker is locked on it.
            if (app.EnableStandaloneJourneyPlannerFunctionality)
            {
                documentTypes.Add(app.AdvancedOptions.ExternalDocumentNaming);
                documentTypePicker.IsEnabled = false;
            }
            else
            {
                documentTypes.Add("Order");
                documentTypes.Add("CreditNote");
                // Customer returns are listed only when they are not handled as customer credits.
                if (app.ScanTrackDocumentForCustomerReturns && !app.CreditUseCustomerCreditsForCustomerReturns) documentTypes.Add("CustomerReturn");
                if (app.ScanTrackDocumentForJourneys && !string.IsNullOrEmpty(app.JourneyNaming))
                    documentTypes.Add(app.JourneyNaming);
                if (app.ScanTrackDocumentForPurcharseOrders) documentTypes.Add("PurchaseOrder");
                if (app.ScanTrackDocumentForTransfers) documentTypes.Add("StockTransfer");
                if (app.ScanTrackDocumentForWorkOrders) documentTypes.Add("WorksOrder");
                if (app.ScanTrackDocumentForSupplierReturns) documentTypes.Add("SupplierReturn");
            }

            foreach (var documentType in documentTypes)
            {
                var key = 0;
                var description = "";
                // Journey and external names are configurable strings, so they get fixed enum
                // keys. Built-in names such as "Order" are turned into a key by DocumentTypeEnum
                // and then back into display text by DocumentTypeString, so the picker shows the
                // service's wording.
                if (documentType == app.JourneyNaming)
                {
                    key = (int)DocumentType.Journey;
                    description = app.JourneyNaming;
                }
                else if (documentType == app.AdvancedOptions?.ExternalDocumentNaming)
                {
                    key = (int)DocumentType.CustomDocumentType;
                    description = app.AdvancedOptions.ExternalDocumentNaming;
                }
                else
                {
                    key = dependencyDocType.DocumentTypeEnum(documentType);
                    description = dependencyDocType.DocumentTypeString(key);
                }
                // The indexer is used, so two names that resolve to the same key leave one entry
                // holding the later description instead of throwing.
                scanTrackDocumentTypes[key] = description;
            }

            documentTypePicker.ItemsSource = scanTrackDocumentTypes;
            // Attached before any SelectedIndex is set below, so those assignments also run the
            // handler and update documentTypeId from SelectedKey.
            documentTypePicker.SelectedIndexChanged += OnPickerSelectedIndexChanged;

            // -1 is the cleared marker written elsewhere in this page, so a positive number and a
            // non-negative type mean a stored document is restored.
            if (app.DocumentNumber > 0 && !app.ClearTransactionNumAfterSend && app.DocumentType >= 0) //Avoid loading stale numbers
            {
                this.orderNumberStatus.Text = app.DocumentNumber.ToString();
                documentTypeId = app.DocumentType;
                if (app.DocumentType == (int)DocumentType.Journey)
                {
                    // Found by display text. IndexOf gives -1 when the name is absent, which
                    // leaves the picker with no selection.
                    documentTypePicker.SelectedIndex = documentTypePicker.Items.IndexOf(app.JourneyNaming);
                }
                else if (app.DocumentType == (int)DocumentType.CustomDocumentType || app.EnableStandaloneJourneyPlannerFunctionality)
                {
                    // Custom types and standalone mode have a single picker entry, so index 0 is
                    // the only choice.
                    documentTypePicker.SelectedIndex = 0;
                }
                else
                {
                    documentTypePicker.SelectedIndex = documentTypePicker.Items.IndexOf(dependencyDocType.DocumentTypeString(documentTypeId));
                }
            }
            else
            {
                this.orderNumberStatus.Text = string.Empty;
                documentTypeId = (int)DocumentType.Order;
                // The picker shows the values in insertion order, so Order's index is that of its key.
                documentTypePicker.SelectedIndex = scanTrackDocumentTypes.Keys.ToList().IndexOf(documentTypeId);
            }

            session = app.GetSession();
            this.scanButton.Clicked += OnScanButtonClicked;
            this.saveButton.Clicked += OnOkClicked;
            this.cancelButton.Clicked += OnCancelClicked;
            this.orderNumberStatus.TextChanged += OnOrderNumberStatusTextChanged;
            this.orderNumberStatus.Completed += OnOrderNumberStatusCompleted;
            this.orderNumberStatus.Focused += OrderNumberStatus_Focused;
            this.addNotes.Clicked += OnAddNotesClicked;
            // Here the text is either empty or comes from DocumentNumber.ToString(), so int.Parse
            // only ever sees digits. Example: a restored 1234 enables Save, an empty entry does
            // not.
            this.saveButton.IsEnabled = !string.IsNullOrEmpty(orderNumberStatus.Text) && int.Parse(orderNumberStatus.Text) != 0;
            SetTextNotesButton(addNotes);
            this.signeeNameFrame.IsVisible = app.IsRestDocumentServicesAvailable;
            this.DataErrorSent += OnDataErrorSent;
            this.orderNumberStatus.InstantSoftKeyboard = false;
            // Hands the entry to the base page through orderNumberEntry.
            orderNumberEntry = this.orderNumberStatus;
        }

        private void OrderNumberStatus_Focused(object sender, FocusEventArgs e)
        {
            // Without touch, selecting all lets the next scanned or typed number replace the old
            // one. With touch, the cursor goes to the end for editing.
            if (!((DeliveryApp)DeliveryApp.CurrentApplication).IsTouchMode)
            {
                orderNumberStatus.SelectAllText();
            }
            else
            {
                this.orderNumberStatus.SetCursorAtTheEnd();
            }
        }

        protected override async void OnAppearing()
        {
            //Check if its a journey order and the naming for external document is not set
            if (string.Empty.Equals(app.ExternalDocumentName) && app.EnableStandaloneJourneyPlannerFunctionality)
            {
                // In standalone mode with no external document name, a configuration dialog is
                // shown before the page appears. Both the accept delegate and the callback given
                // to PushDialogAsync close this page through OnCancelClicked.
                var configDialog = new ExternalDocumentConfigurationDialog();
                configDialog.AcceptButtonDelegate = async () =>
                {
                    OnCancelClicked(this, EventArgs.Empty);
                };
                await PushDialogAsync(configDialog, null, Common.Objects.Enumerations.DialogMode.YesNo, null, async () =>
                {
                    OnCancelClicked(this, EventArgs.Empty);
                    await SetProcessingAsync(false);
                });
            }

            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the entry selects all its text whenever it gains focus.
                orderNumberStatus.SelectAllOnFocus(true);
            }
        }

        public override void PressBackButton()
        {
            // The hardware back button takes the same cancel path, including the confirmation
            // prompt.
            OnCancelClicked(this, EventArgs.Empty);
        }

        private void OnDataErrorSent(object sender, EventArgs e)
        {
            // After a data error the number is selected and the keyboard shown so it can be typed
            // again.
            orderNumberStatus.SelectAllText();
            orderNumberStatus.RequestSoftKeyboard();
        }

        protected override void SetTextNotesButton(VelroDexButton velroDexButton)
        {
            // Ignores the passed button and always configures addNotes.
            base.SetTextNotesButton(this.addNotes);
        }

        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedKey is the dictionary key of the selected entry, so documentTypeId holds a
            // type key, not a list position.
            documentTypeId = documentTypePicker.SelectedKey;
        }

        void OnOrderNumberStatusTextChanged(object sender, TextChangedEventArgs e)
        {
            bool isValidNo;
            int documentNumber;
            ParseEnteredText(e.NewTextValue, out isValidNo, out documentNumber);
            this.saveButton.IsEnabled = isValidNo;
            // A valid number is remembered on the app with the current type, which lets the
            // constructor restore it. Otherwise the number is reset to -1 only when
            // ExecuteIfClearTransactionIsAllowed runs the delegate.
            if (isValidNo && !app.ClearTransactionNumAfterSend)
            {
                app.DocumentType = documentTypeId;
                app.DocumentNumber = documentNumber;
            }
            else
            {
                app.ExecuteIfClearTransactionIsAllowed(delegate
                {
                    app.DocumentNumber = -1;
                });
            }

            // Raises a change for AllowAddNote, which depends on the entered number.
            OnPropertyChanged("AllowAddNote");
        }

        async void OnOrderNumberStatusCompleted(object sender, EventArgs e)
        {
            //Avoid Scan logic for void orders
            if (!string.IsNullOrEmpty(orderNumberStatus.Text))
            {
                bool isValidNo;
                int documentNumber;
                string suffix;
                // Runs only for non-empty text, so an empty entry never reaches ProcessDocument.
                // This overload also returns a suffix, which is passed on with the picker.
                ParseEnteredText(orderNumberStatus.Text, out isValidNo, out documentNumber, out suffix);
                await ProcessDocument(isValidNo, documentNumber, suffix, dependencyDocType, documentTypePicker);

                // On Android the text is reselected after processing, ready for the next entry.
                if (Device.RuntimePlatform == Device.Android)
                {
                    orderNumberStatus.SelectAllText();
                }
            }
        }

        private async void OnCancelClicked(object sender, EventArgs args)
        {
            // The pad is accepted first so IsBlank reflects the strokes drawn so far.
            this.velroDexSignaturePad.AcceptSignature();
            // The prompt appears only when the setting asks for it and something has been drawn.
            // Answering "No" keeps the page open and clears the processing state; every other path
            // leaves the page.
            if (app.PromptToConfirmCancel && !this.velroDexSignaturePad.IsBlank &&
                    !(await Alert.DisplayAlertPrompt("Cancel?", "A signature has been started. Are you sure you want to cancel without saving?", "Yes", "No")))
            {
                await SetProcessingAsync(false);
            }
            else
            {
                await this.PopOnNavigation(true);
            }
        }

        /// <summary>
        /// Virtual so a derived page can change how the signature is sent; by default it forwards
        /// to SendData and returns its result.
        /// </summary>
        protected virtual async Task<bool> SendSignature(int documentNumber, List<ConfirmationImage> signatureList, int documentTypeId, string SendImageMessageErrorTitle = "Unable to send")
        {
            return await SendData(documentNumber, signatureList, documentTypeId, SendImageMessageErrorTitle);
        }

        async void OnOkClicked(object sender, EventArgs args)
        {
			// Processing is set on here and cleared in the finally block on every path.
			await SetProcessingAsync(true);
            int documentNumber;
            bool isValidNo;
            ParseEnteredText(this.orderNumberStatus.Text, out isValidNo, out documentNumber);
            if (MobileNote != null)
            {
                // Set from the parsed value before validity is checked.
                MobileNote.DocumentID = documentNumber.ToString();
            }

            try
            {
                if (isValidNo)
                {
                    // Number and type are stored on the app before the signature is checked, so
                    // they are kept even if sending later stops.
                    app.DocumentNumber = documentNumber;
                    app.DocumentType = documentTypeId;
                    await this.velroDexSignaturePad.AcceptSignature();
                    if (!this.velroDexSignaturePad.IsBlank)
                    {
                        // When a signee name is required and empty, nothing is sent and the name
                        // entry gets focus.
                        if (app.IsSigneeNameMandatory && string.IsNullOrWhiteSpace(signeeNameEntry.Text))
                        {
                            await SetProcessingAsync(false);
                            await Alert.DisplayCustomAlert(REQUIRED_SIGNEE_NAME, ENTER_SIGNEE_NAME, "OK");
                            signeeNameEntry.SelectAllText();
                            signeeNameEntry.RequestSoftKeyboard();
                        }
                        else {
                            // MobileNoteID is 0 when no note is attached, and the image records
                            // the page's current documentTypeId and the parsed number.
                            var imageData = await this.velroDexSignaturePad.GetImageAsync();
                            ConfirmationImage imageConfirmation = new ConfirmationImage()
                            {
                                DocumentType = this.documentTypeId,
                                TimestampCreation = DateTime.Now,
                                ImageIntent = ((int)ConfirmationImage.Intents.OrderSigned).ToString(),
                                ImageData = imageData,
                                FileName = "filename",
                                AbsolutePath = "path",
                                FileExtension = "JPG",
                                SigneeName = signeeNameEntry.Text,
                                MobileNoteID = MobileNote != null ? MobileNote.MobileNoteID : 0,
                                OrderNumber = documentNumber,
                                IsSignature = true
                            };
                            var imageList = new List<ConfirmationImage>();
                            imageList.Add(imageConfirmation);
                            // Only after a successful send, and only when numbers are not cleared
                            // after send, type and number are each reset to -1, each subject to
                            // ExecuteIfClearTransactionIsAllowed.
                            if(await this.SendSignature(documentNumber, imageList, documentTypeId, ADDING_SIGNATURE_ERROR_TITLE) && !app.ClearTransactionNumAfterSend)
                            {
                                app.ExecuteIfClearTransactionIsAllowed(delegate
                                {
                                    app.DocumentType = -1;
                                });
                                app.ExecuteIfClearTransactionIsAllowed(delegate
                                {
                                    app.DocumentNumber = -1;
                                });
                            }
                        }
                    }
                    else
                    {
                        await SetProcessingAsync(false);
                        await Alert.DisplayCustomAlert("Signature required", "You need to enter a signature", "OK");
                    }
                }
                else
                {
                    await SetProcessingAsync(false);
                    await Alert.DisplayCustomAlert("Invalid document number", "Please enter a valid document number", "OK");
                    this.orderNumberStatus.SelectAllText();
                    this.orderNumberStatus.RequestSoftKeyboard();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above shows an error and then logs the session off.
                await Alert.DisplayExceptionMessage("Error sending signature", ex, "OK");
                session.Logoff(false, true);
            }
            finally {
                // Runs after success, validation failure or exception alike, clearing the two
                // journey cash-sale settings.
                DeliveryApp.Instance.JourneyExcludingUnpaidCashSales = null;
                DeliveryApp.Instance.JourneyPromptOnUnpaidCashSales = null;
                await SetProcessingAsync(false);
            }
        }

        async void OnScanButtonClicked(object sender, EventArgs args)
        {
            // The callback re-reads the entry text and handles it the same way as completing the
            // entry, then selects the text for the next scan.
            await this.ScanAsync(this.orderNumberStatus, dependencyBarcode, async delegate
            {
                bool isValidNo;
                int documentNumber;
                string suffix;
                ParseEnteredText(orderNumberStatus.Text, out isValidNo, out documentNumber, out suffix);
                await ProcessDocument(isValidNo, documentNumber, suffix, dependencyDocType, documentTypePicker);

                orderNumberStatus.SelectAllText();
            });
        }

        protected override void OnOrientationChanged(object sender, OrientationChangedEventArgs args)
        {
            // Only phones rearrange. In landscape the document area moves to column 1 and the pad
            // spans rows 1 to 3; its HeightRequest of 0 lets the star-sized row 1 set its height.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (args.Orientation == StackOrientation.Horizontal)
                {
                    this.ArrangeScanButtonArea(true);
                    Grid.SetColumnSpan(documentTypePicker, 1);
                    Grid.SetRow(documentArea, 0);
                    Grid.SetColumn(documentArea, 1);
                    Grid.SetColumnSpan(documentArea, 1);
                    Grid.SetColumnSpan(signeeNameFrame, 1);
                    Grid.SetRow(addNotes, 4);
                    Grid.SetColumn(addNotes, 1);
                    velroDexSignaturePad.HeightRequest = 0;
                    Grid.SetRow(velroDexSignaturePad, 1);
                    Grid.SetRowSpan(velroDexSignaturePad, 3);
                    outerGrid.RowDefinitions[1] = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                }
                else
                {
                    // In portrait row 1 sizes to content and the pad gets a fixed 200 height in
                    // row 3. The document area and picker span both columns. The scan button sits
                    // beside the entry only when addNotes is hidden.
                    outerGrid.RowDefinitions[1] = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
                    velroDexSignaturePad.HeightRequest = 200;
                    Grid.SetRowSpan(velroDexSignaturePad, 1);
                    Grid.SetRow(velroDexSignaturePad, 3);
                    Grid.SetRow(addNotes, 2);
                    Grid.SetColumn(addNotes, 0);
                    Grid.SetColumnSpan(signeeNameFrame, 2);
                    Grid.SetRow(documentArea, 1);
                    Grid.SetColumn(documentArea, 0);
                    Grid.SetColumnSpan(documentArea, 2);
                    Grid.SetColumnSpan(documentTypePicker, 2);
                    ArrangeScanButtonArea(!addNotes.IsVisible);
                }
            }

            base.OnOrientationChanged(sender, args);
        }

        /// <summary>
        /// Moves scanButton between outerGrid (row 2, labelled "Scan") and documentArea (column 1
        /// beside the entry, no text). The Contains checks make a repeat call with the same
        /// argument leave the layout as it is. The entry frame spans one column when the button is
        /// beside it and two otherwise.
        /// </summary>
        void ArrangeScanButtonArea(bool besidesDocumentEntry)
        {
            if (besidesDocumentEntry && outerGrid.Children.Contains(scanButton))
            {
                outerGrid.Children.Remove(scanButton);
                Grid.SetColumnSpan(entryFrame, 1);
                documentArea.Children.Add(scanButton);
                Grid.SetRow(scanButton, 0);
                Grid.SetColumn(scanButton, 1);
                scanButton.Text = "";
            }
            else if (!besidesDocumentEntry && documentArea.Children.Contains(scanButton))
            {
                documentArea.Children.Remove(scanButton);
                Grid.SetColumnSpan(entryFrame, 2);
                outerGrid.Children.Add(scanButton);
                Grid.SetRow(scanButton, 2);
                Grid.SetColumn(scanButton, 1);
                scanButton.Text = "Scan";
            }

            // The picker takes the save button's height as measured at the time of the call.
            documentTypePicker.HeightRequest = saveButton.Height;
        }
    }
}
