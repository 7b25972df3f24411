/*
 * Lets a user pick an order by typing or scanning its number, set its Delivered and POD switches,
 * and send that status. The constructor pre-fills the number from the app's remembered document
 * number and wires the events. Each text change re-parses the entry, enables or disables the
 * controls, and writes the number back to the app's shared DocumentType and DocumentNumber. In
 * standalone journey planner mode the POD switch is hidden, Delivered starts on, and the send
 * button follows Delivered. The update constructor runs the default one first, then loads the
 * queued status and its note from the local database.
 */
using System;

using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusLayoutPage : VelrodexDeliveryOrderPage
    {
        #region Fields
        private DeliveryApp app;
        private ISession session;
        private bool isDelivered;
        private bool isPOD;
        /// <summary>
        /// Order number parsed from the entry when the page opens in update mode; it stays 0
        /// otherwise.
        /// </summary>
        private int originalOrderNumber = 0;
        private VelroDexDeliveryLocalDB localDB;
        private IBarCode barcodeDepSvcImpl;
        #endregion

        #region Overrides
        protected override DocumentType DocumentTypeID { get { return DocumentType.Orders; } }
        /// <summary>
        /// The document ID is whatever the entry holds at the moment, so it follows edits and
        /// scans.
        /// </summary>
        protected override string DocumentID { get { return orderNumberStatus.Text; } }
        #endregion

        #region Constructors
        public ChangeStatusLayoutPage()
        {
            InitializeComponent();
            cancelButton.IsEnabled = true;
            Processing = false;
            Title = "Set Status";
            app = (DeliveryApp)Xamarin.Forms.Application.Current;
            session = app.GetSession();
            localDB = new VelroDexDeliveryLocalDB();
            // Pre-fills only when the app keeps the number between sends, the number is positive
            // and it belongs to an order. For example, DocumentNumber 1200 with type Orders gives
            // "1200", while -1 gives an empty entry.
            orderNumberStatus.Text = ((app.ClearTransactionNumAfterSend == false) && (app.DocumentNumber > 0) && (app.DocumentType == (int)DocumentType.Orders)) ? app.DocumentNumber.ToString() : string.Empty;
            setStatusButton.Clicked += OnSetStatusButtonClicked;
            scanButton.Clicked += OnScanButtonClicked;
            cancelButton.Clicked += OnCancelClicked;
            delivered.Toggled += OnDeliveredToggled;
            pod.Toggled += OnPODToggled;
            orderNumberStatus.TextChanged += OnOrderNumberStatusTextChanged;
            orderNumberStatus.Completed += OnOrderNumberStatusCompleted;
            // Appends the app's remote configuration setting to the label text the XAML supplies.
            deliveredLabel.Text = deliveredLabel.Text + app.RemoteConfigurationSetting;
            addNotes.Clicked += OnAddNotesClicked;
            // Text was set before TextChanged was attached, so the first enabled state is worked
            // out here directly: an empty entry or "0" leaves the controls disabled.
            EnableObjectsUI(!string.IsNullOrEmpty(orderNumberStatus.Text) && int.Parse(orderNumberStatus.Text) != 0);
            orderNumberStatus.InstantSoftKeyboard = false;
            barcodeDepSvcImpl = DependencyService.Get<IBarCode>();
            // Hands the entry to the inherited orderNumberEntry member.
            orderNumberEntry = orderNumberStatus;

            podLabel.IsVisible = !app.EnableStandaloneJourneyPlannerFunctionality;
            pod.IsVisible = !app.EnableStandaloneJourneyPlannerFunctionality;

            // For example, an ExternalDocumentNaming of "Job" gives the placeholder "Job number".
            orderNumberEntry.Placeholder = app.EnableStandaloneJourneyPlannerFunctionality ? app.AdvancedOptions.ExternalDocumentNaming + " number" : "Order Number";

            // Turning Delivered on raises Toggled, so OnDeliveredToggled also sets isDelivered and
            // the send button's state.
            if (app.EnableStandaloneJourneyPlannerFunctionality)
                delivered.IsToggled = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
                orderNumberStatus.SelectAllOnFocus(true);
            // When standalone mode is on but no external document name is set, a confirm dialog is
            // shown. Accepting it or cancelling it both leave the page through OnCancelClicked.
            if (String.Empty.Equals(app.ExternalDocumentName) && app.EnableStandaloneJourneyPlannerFunctionality)
            {
                var configDialogView = new ExternalDocumentConfigurationDialog();
                configDialogView.AcceptButtonDelegate = async () => { OnCancelClicked(this, EventArgs.Empty); };
                await PushDialogAsync(configDialogView, null, mode: DialogMode.Confirm, cancelButtonDelegate: async () => {
                    OnCancelClicked(this, EventArgs.Empty);
                    await SetProcessingAsync(false);
                });
            }
        }

        /// <summary>
        /// Runs the default constructor first, so the entry is already pre-filled from the app
        /// before it is parsed here.
        /// </summary>
        public ChangeStatusLayoutPage(bool isUpdateMode, object bindingContext) : this()
        {
            IsUpdate = isUpdateMode;
            BindingContext = bindingContext;
            // A new status starts with both switches off, which overrides the standalone default
            // of Delivered on.
            if (!IsUpdate)
            {
                delivered.IsToggled = false;
                pod.IsToggled = false;
            }
            if (IsUpdate && originalOrderNumber == 0)
            {
                Title = "Edit Order Status";
                DependencyService.Get<INavigationPage>().SetNavigationTitle(Title);
                var hasDocumentType = false;
                ParseEnteredText(orderNumberStatus.Text, out hasDocumentType, out originalOrderNumber);
                // .Result blocks until each local lookup finishes. The status found supplies the
                // MobileNoteID whose note is loaded and shown on the notes button.
                var orderStatus = localDB.GetOrderStatus(originalOrderNumber).Result;
                MobileNote = localDB.GetNote(orderStatus.MobileNoteID).Result;
                SetTextNotesButton(addNotes);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Pressing enter stores the parsed type and number. On Android the text is then selected,
        /// so the next typed or scanned number replaces it.
        /// </summary>
        private void OnOrderNumberStatusCompleted(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(orderNumberStatus.Text))
            {
                var hasDocumentType = false;
                int docNumber;
                ParseEnteredText(orderNumberStatus.Text, out hasDocumentType, out docNumber);
                SaveDocumentTypeAndNumber(hasDocumentType, docNumber);
                if (Device.RuntimePlatform == Device.Android)
                {
                    orderNumberStatus.SelectAllText();
                }
            }
        }

        private void OnOrderNumberStatusTextChanged(object sender, TextChangedEventArgs e)
        {
            bool hastext;
            int docNumber;
            ParseEnteredText(e.NewTextValue, out hastext, out docNumber);
            EnableObjectsUI(hastext);
            // In standalone mode the button also needs Delivered on, so this replaces the value
            // EnableObjectsUI has just set.
            setStatusButton.IsEnabled = app.EnableStandaloneJourneyPlannerFunctionality ? hastext && delivered.IsToggled : hastext;

            // A parsed number is remembered app-wide unless the app clears it after each send.
            // Otherwise the stored number is reset to -1 when clearing is allowed.
            if (hastext && !app.ClearTransactionNumAfterSend)
            {
                app.DocumentType = (int)DocumentType.Orders;
                app.DocumentNumber = docNumber;
            }
            else
                app.ExecuteIfClearTransactionIsAllowed(() => { app.DocumentNumber = -1; });
        }

        private async void OnScanButtonClicked(object sender, EventArgs e)
        {
            // ScanAsync fills the entry from the barcode service, then the callback parses and
            // stores the number the same way as pressing enter.
            await ScanAsync<BaseEntry>(orderNumberStatus, barcodeDepSvcImpl, () =>
            {
                var hasDocumentType = false;
                int docNumber;
                ParseEnteredText(orderNumberStatus.Text, out hasDocumentType, out docNumber);
                SaveDocumentTypeAndNumber(hasDocumentType, docNumber);
                orderNumberStatus.SelectAllText();
            });
        }

        private void OnPODToggled(object sender, ToggledEventArgs e) => isPOD = e.Value;

        private void OnDeliveredToggled(object sender, ToggledEventArgs e)
        {
            isDelivered = e.Value;
            if (app.EnableStandaloneJourneyPlannerFunctionality)
                setStatusButton.IsEnabled = e.Value;
        }

        /// <summary>
        /// Sets the order's Delivered/POD status: online through the app's status rules, offline (signed out or no network) or when editing
        /// a queued status into the local send queue; the note goes with it.
        /// </summary>
        private async void OnSetStatusButtonClicked(object sender, EventArgs e)
        {
            // Rejects anything ParseEnteredText does not accept, and any number of zero or below,
            // before the page shows it is processing.
            ParseEnteredText(orderNumberStatus.Text, out var isValid, out var orderNumber);
            if (!isValid || orderNumber <= 0)
            {
                await Alert.DisplayCustomAlert("Invalid document number", "Please enter a valid document number.", "OK");
                return;
            }
            await SetProcessingAsync(true);
            // With no note attached, MobileNoteID is 0.
            var orderStatus = new Common.Objects.OrderStatus(orderNumber, isDelivered, isPOD) { MobileNoteID = MobileNote?.MobileNoteID ?? 0 };
            string reply;
            try
            {
                // Edits, a signed-out session or anything short of full internet access go to the
                // local queue. Only a new status sent while connected goes to the app directly.
                reply = IsUpdate || !session.IsConnected || Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet
                    ? await new OrderConfirmationLocalDB(app.LocalDatabaseName).SetOrderStatus(session.UserID, app.ApplicationCode, session.AuthenticationToken, orderStatus, true)
                    : await app.SetOrderStatus(orderStatus);
            }
            catch (Exception ex)
            {
                // An exception becomes its inner message, or its own message if there is no inner
                // one. That text is then shown as the alert.
                reply = (ex.InnerException ?? ex).Message;
            }
            // Both cached journey values are cleared whatever the reply.
            DeliveryApp.Instance.JourneyExcludingUnpaidCashSales = null;
            DeliveryApp.Instance.JourneyPromptOnUnpaidCashSales = null;
            // Only a case-insensitive "Ok" counts as success: the note is sent, the remembered
            // number is cleared if allowed, and the page closes. Any other reply is shown in an
            // alert and the page stays open.
            if (string.Equals(reply, "Ok", StringComparison.OrdinalIgnoreCase))
            {
                await SendMobileNote();
                app.ExecuteIfClearTransactionIsAllowed(() => app.DocumentNumber = -1);
                await SetProcessingAsync(false);
                await PopOnNavigation(true);
                return;
            }
            await SetProcessingAsync(false);
            await Alert.DisplayCustomAlert(Title, reply, "OK");
        }

        private async void OnCancelClicked(object sender, EventArgs args)
        {
            await PopOnNavigation(true);
            // The button is disabled only after the pop has completed.
            cancelButton.IsEnabled = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Enables or disables both switches, their labels and the send button together.
        /// </summary>
        private void EnableObjectsUI(bool value)
        {
            delivered.IsEnabled = value;
            pod.IsEnabled = value;
            setStatusButton.IsEnabled = value;
            deliveredLabel.IsEnabled = value;
            podLabel.IsEnabled = value;
        }

        /// <summary>
        /// Always refreshes this page's notes button, whatever button is passed in.
        /// </summary>
        protected override void SetTextNotesButton(VelroDexButton velroDexButton) => base.SetTextNotesButton(addNotes);
        #endregion
    }
}
