using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Application;
using Xamarin.Forms;

namespace Brironix.VelroDex.Delivery.UI
{
    /// <summary>
    /// Signature capture page to be used to capture append a signature to a journey
    /// </summary>
    public class JourneySignaturePage : SignatureCaptureLayoutPage
    {
        /// <summary>
        /// The session to be used to push the created journey signature into the transactions requests
        /// </summary>
        private ISession pageSession;

        /// <summary>
        /// Event fired after a confirmation image is added
        /// </summary>
        public event System.EventHandler<System.Collections.Generic.List<ConfirmationImage>> SignatureAdded;

        /// <summary>
        /// The session to use to parse messages or to send them to the webservice
        /// </summary>
        protected override ISession Session
        {
            get
            {
                // A clone of the app session, logged off in the constructor, so this page never
                // uses the shared session directly.
                return pageSession;
            }
        }

        /// <summary>
        /// Overriden method to add the signature to the list of signatures for the journey
        /// </summary>
        /// <param name="documentNumber">Document number to be associated with the image</param>
        /// <param name="signatureList">List of signatures with strokes logo and images</param>
        /// <param name="documentTypeId">Document type of the document to be associated with the image</param>
        /// <returns>Returns true if the image is registered</returns>
        protected async override System.Threading.Tasks.Task<bool> SendSignature(int documentNumber,
            System.Collections.Generic.List<ConfirmationImage> signatureList,
            int documentTypeId,
            string SendImageMessageErrorTitle)
        {
            // Yields so that the override completes asynchronously even though no web service call
            // is made.
            await System.Threading.Tasks.Task.Yield();
            // Sending is replaced by raising the event; the subscriber takes the signature images
            // and queues them with the journey's transactions.
            SignatureAdded?.Invoke(this, signatureList);
            // Always reports success, because nothing is sent from this page.
            return true;
        }

        /// <summary>
        /// Constructor to create the Journey signature page
        /// </summary>
        /// <param name="documentNumber">Document number to be associated with the images coming from the signature</param>
        /// <param name="documentType">Document type of the document to be associated with the images coming from the signature</param>
        /// <param name="strokes">Strokes to display in the signature control</param>
        /// <param name="signeeName">Signee name to display next to the signature control</param>
        public JourneySignaturePage(string documentNumber, string documentType, object strokes = null, string signeeName = null)
            : base(documentNumber, documentType)
        {
            // Passing previously captured strokes back in restores an earlier signature for
            // editing.
            velroDexSignaturePad.Strokes = strokes;
            // We cannot use proper bindings for undefined data contexts so we simply hide some entities that are not needed
            scanButton.IsVisible = false;
            addNotes.IsVisible = false;
            documentTypePicker.IsVisible = false;
            documentTypePicker.IsEnabled = false;
            orderNumberStatus.IsVisible = false;
            orderNumberStatus.IsEnabled = false;
            entryFrame.IsVisible = false;

            signeeNameEntry.Text = signeeName;

            // Assumes a current journey and stop are set; the label below dereferences both.
            var journey = DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney();
            var stop = DeliveryApp.Instance.JourneyAwareContext.CurrentJourneyStop;

            var journeyLabel = new VelroDexLabel
            {
                Text = string.Format("{0} {1} - Stop {2}", DeliveryApp.Instance.JourneyNaming, journey.JourneyNumber, stop.DisplayStopNumber)
            };
            // The label takes row 0 and spans two columns, so it sits above the signature content.
            outerGrid.Children.Add(journeyLabel, 0, 0);
            Grid.SetColumnSpan(journeyLabel, 2);

            // The cast requires the app session to be the delivery Session type; a different type
            // throws InvalidCastException.
            pageSession = ((Brironix.VelroDex.Delivery.Application.Session)DeliveryApp.Instance.GetSession()).Clone();
            // The clone is logged off straight away, and the shared session this page was created
            // from is left as it was.
            pageSession.Logoff(false, true);
        }

        /// <summary>
        /// Lets the caller keep the strokes so a later JourneySignaturePage can be reopened with
        /// them.
        /// </summary>
        internal object GetStrokes()
        {
            return velroDexSignaturePad.Strokes;
        }

        /// <summary>
        /// Focus goes to the signee name with the cursor at the end, so any pre-filled name can be
        /// appended to.
        /// </summary>
        protected override void OnResolvingFocus()
        {
            signeeNameEntry.SetFocus();
            signeeNameEntry.SetCursorAtTheEnd();
        }
    }
}
