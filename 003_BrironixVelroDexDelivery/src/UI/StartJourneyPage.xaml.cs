/*
 * Lets the user type or scan a journey number, looks the journey up through the journey service
 * and opens its header page. The constructor wires the barcode control to OnJourneyScanned and
 * loads the branch list from the local database once. That list is passed to every lookup and
 * attached to the journey that is found. Entered text first goes through JourneyScanHandlerClass,
 * which turns it into a bare number or throws FormatException. Failures end as a toast, an alert
 * or an exception message, depending on the exception type.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Application;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartJourneyPage : LookupPage
    {
        private IJourneyService journeyService;
        private IEnumerable<Branch> branches;
        private IDocumentType documentTypeImpl;
        private VelroDexDeliveryLocalDB localDB;

        public StartJourneyPage()
        {
            InitializeComponent();
            BarcodeKeyboard = Keyboard.Numeric;
            BarcodeScannerControl.UseCache = false;
            BarcodeScannerControl.BarcodeScanned += OnJourneyScanned;
            BarcodeScannerControl.PlaceHolderText = "Type or scan " + DeliveryApp.Instance.JourneyNaming;
            Title = "Find " + DeliveryApp.Instance.JourneyNaming;
            journeyService = Session.GetService<IJourneyService>();
            // The page's button only navigates back.
            ButtonClicked += OnButtonClicked;
            localDB = new VelroDexDeliveryLocalDB();
            // Blocks until the branches are read, and the result is reused for every lookup on
            // this page.
            branches = localDB.GetBranches().Result;
            documentTypeImpl = DependencyService.Get<IDocumentType>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void OnButtonClicked(object sender, EventArgs e)
        {
            await PopOnNavigation(true);
        }

        private async void OnJourneyScanned(object sender, string e)
        {
            Exception ex = null;
            string errorMsg = string.Empty;
            try
            {
                await SetProcessingAsync(true);
                BarcodeScannerControl.ClearFocus();
                //get ID from entered string
                var enteredText = JourneyScanHandlerClass.GetScannedTextFromBarcodePrefix(e);
                // The text has already been reduced to a number, and a bad format throws
                // FormatException, shown below as a toast. The lookup also receives the cached
                // branches and the app's external document name.
                var journeyHeader = await journeyService.GetMobileJourneyByJourneyNumber(enteredText, null, branches, DeliveryApp.Instance.ExternalDocumentName);
                var journeyLines = new List<MobileJourneyLine>(); 
                if (journeyHeader.JourneyDetails != null)
                {
                    journeyLines = new List<MobileJourneyLine>(journeyHeader.JourneyDetails);
                }
                // A header without details counts as not found, and details with no lines count as
                // a journey with no stops. Both return early, and finally shows the message.
                if (journeyHeader?.JourneyDetails == null)
                {
                    errorMsg = DeliveryApp.Instance.JourneyNaming + " number not found.";
                    return;
                }
                if (journeyLines.Count == 0)
                {
                    errorMsg = "No stops available for this journey.";
                    return;
                }
                journeyHeader.CollectionNaming = DeliveryApp.Instance.CollectionNaming;
                journeyHeader.AvailableBranches = branches;
                // Missing branches are resolved after the cached list is attached and before the
                // header page is built from the header.
                await ((DeliveryApp)Xamarin.Forms.Application.Current).GetMissingBranches(journeyHeader);
                JourneyHeaderPage page = new JourneyHeaderPage(journeyHeader);
                await PushOnNavigation(page, true);
            }
            catch (NetworkConnectivityException ncEx)
            {
                ex = ncEx;
                await Alert.DisplayToastMessage(ex.Message ?? "");
            }
            catch (FormatException formatEx)
            {
                // The message is not shown here: keeping it lets finally refocus the scanner and
                // toast it.
                errorMsg = formatEx.Message;
            }
            catch (InvalidOperationException invOpEx)
            {
                ex = invOpEx;
                await Alert.DisplayCustomAlert(invOpEx.InnerException?.Message ?? invOpEx.Message, "OK");
            }
            catch (Exception genEx)
            {
                ex = genEx;
                await Alert.DisplayExceptionMessage("Error", genEx, "OK");
            }
            finally
            {
                await SetProcessingAsync(false);
                // Only the not-found, no-stops and format cases set errorMsg. The other catch
                // blocks show their own message and leave focus alone.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    BarcodeScannerControl.RequestFocus();
                    await Alert.DisplayToastMessage(errorMsg);
                }
            }
        }

        /// <summary>
        /// Derives from VelrodexDeliveryOrderPage so its parsing and prefix lookup can be used,
        /// with the document ID and type supplied through the constructor.
        /// </summary>
        internal class JourneyScanHandlerClass : VelrodexDeliveryOrderPage
        {
            private string journeyID;
            private DocumentType documentType;

            public JourneyScanHandlerClass(string documentID, DocumentType documentType)
            {
                this.journeyID = documentID;
                this.documentType = documentType;
            }
            protected override string DocumentID
            {
                get
                {
                    return journeyID;
                }
            }
            protected override Common.Objects.Enumerations.DocumentType DocumentTypeID
            {
                get
                {
                    return documentType;
                }
            }
            /// <summary>
            /// Gets number or throws FormatException if prefix is not valid
            /// </summary>
            /// <param name="scannedText">Scanned or typed text</param>
            public static string GetScannedTextFromBarcodePrefix(string scannedText)
            {
                bool isAValidNumber = false;
                int id;
                string prefix;
                string message = DeliveryApp.Instance.JourneyNaming + " format or number is not valid or document type cannot be found in Scan Track.";
                try
                {
                    // A short-lived instance carries the text and the journey type, and it is used
                    // just for the two calls below.
                    JourneyScanHandlerClass parentVM = new JourneyScanHandlerClass(scannedText, DocumentType.MobileJourney);
                    parentVM.ParseEnteredText(scannedText, out isAValidNumber, out id, out prefix);
                    int key = parentVM.GetDocumentTypeIDByPrefix(prefix);
                    // An empty prefix skips the check, so a plain number is accepted. A prefix
                    // that maps to any other document type gives the same FormatException as a bad
                    // parse.
                    if (!string.IsNullOrEmpty(prefix) && key != (int)DocumentType.MobileJourney)
                    {
                        //Cannot find the correct prefix based on the document type.
                        throw new InvalidOperationException();
                    }
                }
                catch (InvalidOperationException)
                {
                    // Any InvalidOperationException from the parse, the prefix lookup or the check
                    // above becomes a FormatException with one message.
                    throw new FormatException(message);
                }
                if (isAValidNumber)
                {
                    // The result is rebuilt from the parsed int, so it carries no prefix or
                    // leading zeros; for example, a parsed id of 42 returns "42".
                    string documentNumberToString = id.ToString();
                    return documentNumberToString;
                }
                else
                {
                    throw new FormatException(message);
                }
            }
        }
    }
}
