/*
 * Confirms a stop's arrival or departure. The page adds one OK button to the buttons grid.
 * Pressing it checks the network, warns when the stop has no images, signatures or notes, and adds
 * any attachments to the transactions. It then writes ArrivalDepartureTime onto the current stop,
 * updates the stop and its transactions, and sends everything through SendAll. The OK handler and
 * the back-button handler share the showWarningMsg flag.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Application;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    public partial class ArriveDepartPage : JourneyTransactionsPage
    {
        private const string WARNING_MSG = "You are delivering these goods with no images, no notes and no signatures. Are you sure you want to proceed?";
        private const string WARNING_TITLE = "Warning";
        /// <summary>
        /// The OK handler copies this value onto the stop as is, so a null here stores a null time.
        /// </summary>
        protected internal DateTime? ArrivalDepartureTime { get; set; }
        /// <summary>
        /// Controls whether OK shows the no-attachments prompt. Declining to leave in
        /// PressBackButton sets it false, and the OK handler sets it back to true whenever it stops
        /// without sending.
        /// </summary>
        private bool showWarningMsg = true;

        /// <summary>
        /// Standard public constructor
        /// </summary>
        public ArriveDepartPage(JourneyAwareBindingContext journeyAwareContext) : base(journeyAwareContext.CurrentJourneyStop)
        {
            InitializeComponent();
            orderActionsButtons.IsVisible = true;
            // Adds a star-width column to the buttons grid. OK is then placed by row and column
            // count, so it lands in the last row and this new last column.
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });
            VelroDexButton buttonOK = new VelroDexButton
            {
                Text = "OK",
                Kind = VelroDexButton.ButtonKind.Primary
            };
            Grid.SetRow(buttonOK, buttonsGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(buttonOK, buttonsGrid.ColumnDefinitions.Count - 1);
            buttonOK.Clicked += OnOKButtonClicked;
            buttonsGrid.Children.Add(buttonOK);
        }

        /// <summary>
        /// Adds no action buttons: it removes the directions button and the grid's first column.
        /// </summary>
        internal override void CreateActionButtons(MobileJourneyStop mobileJourneyStop)
        {
            buttonsGrid.Children.Remove(directionsButton);
            buttonsGrid.ColumnDefinitions.RemoveAt(0);
        }

        /// <summary>
        /// Event handler for the OK button clicked that handles sending stop arrival/departure along with any images and notes
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private async void OnOKButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Check network
                if (!DeliveryApp.Instance.JourneyAwareContext.IsNetworkAvailable)
                {
                    // The result is not checked, so once the outage handling returns, the handler
                    // carries on with the send.
                    await DeliveryApp.Instance.JourneyAwareContext.SafeOutageAsync();
                }

                //Check if there are images, Signatures or notes
                bool hasAttachments = !DataContext.ImagesFromCamera.Any()
                    && !DataContext.ImagesFromLibrary.Any()
                    && !DataContext.ImagesFromSignature.Any()
                    && !DataContext.NotesFromJourney.Any();
                // hasAttachments is true only when all four collections are empty. With the flag
                // on, the prompt decides, and a true answer clears the variable so sending
                // continues. With the flag off, no prompt is shown and the next check stops the
                // send.
                if (hasAttachments && showWarningMsg)
                {
                    hasAttachments = !await Alert.DisplayAlertPrompt(WARNING_TITLE, WARNING_MSG, "Yes", "No");
                }
                if (hasAttachments)
                {
                    // Re-arms the prompt, so after a stop caused by a cleared flag, the next OK
                    // press with no attachments asks again.
                    showWarningMsg = true;
                    return;
                }
                // Add images and notes to DataContext if any
                await AddImagesAndNotesToTransactions();

                // Handle arrival/departure times
                MobileJourneyStop journeyStop = DeliveryApp.Instance.JourneyAwareContext.CurrentJourneyStop;
                // A pending stop records its arrival, and any other status records departure, so
                // one page serves both.
                if (journeyStop.Status == Common.Objects.Enumerations.MobileJourneyStopStatus.Pending)
                {
                    journeyStop.ActualArrivalTime = ArrivalDepartureTime;
                }
                else
                {
                    journeyStop.ActualDepartureTime = ArrivalDepartureTime;
                }
                await DeliveryApp.Instance.JourneyAwareContext.UpdateStop(journeyStop, true);
                await DeliveryApp.Instance.JourneyAwareContext.UpdateTransactionStatus(journeyStop.Transactions);
                DeliveryApp.Instance.JourneyAwareContext.Update();

                // SendAll receives two callbacks. The first pops this page; the second pushes the
                // given page in place of this one and clears processing. Both first reset the two
                // unpaid-cash-sale journey values on DeliveryApp.
                await SendAll(
                // Done
                async () =>
                {
                    DeliveryApp.Instance.JourneyExcludingUnpaidCashSales = null;
                    DeliveryApp.Instance.JourneyPromptOnUnpaidCashSales = null;
                    await PopOnNavigation(true);
                },
                // OnMessageSuccess...
                async (p) =>
                {
                    DeliveryApp.Instance.JourneyExcludingUnpaidCashSales = null;
                    DeliveryApp.Instance.JourneyPromptOnUnpaidCashSales = null;
                    await PushOnNavigationAndRemoveLast(p, true);
                    await SetProcessingAsync(false);
                });

            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught here, and the inner exception's message
                // is preferred when there is one.
                await Alert.DisplayCustomAlert(ex.InnerException?.Message ?? ex.Message, "OK");
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
        /// <summary>
        /// Handle back button press
        /// </summary>
        public override async void PressBackButton()
        {
            try
            {
                // Yes leaves through the base back handling. No keeps the page open and clears
                // showWarningMsg, so the next OK press shows no no-attachments prompt.
                var rv = await this.DisplayAlert("Send?", "Are you sure you want to leave without send your changes?", "Yes", "No");
                if (rv)
                {
                    base.PressBackButton();
                }
                else
                {
                    showWarningMsg = false;
                    return;
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
    }
}
