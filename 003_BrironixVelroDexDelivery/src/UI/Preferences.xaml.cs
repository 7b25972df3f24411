/*
 * Shows the delivery app's current settings in switches and pickers when the page is built, and
 * copies them back to the app only when the Saved event fires; the Cancelled handler is empty, so
 * unsaved changes are simply left behind. Photo sizes are shown as "N MP" labels but stored as
 * bare numbers, and two helpers convert between the two forms. If the journey-aware switch is
 * turned off while a journey exists, the user is asked to confirm, and saving with it off deletes
 * that journey and its images from the local database.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Data;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    /// <summary>
    /// Preferences page
    /// </summary>
    public partial class Preferences : PreferencesBase
    {
        /// <summary>
        /// The four photo sizes on offer; the order they are added below sets their picker indexes.
        /// </summary>
        private const string MEGAPX_3 = "3";
        private const string MEGAPX_4 = "4";
        private const string MEGAPX_6 = "6";
        private const string MEGAPX_8 = "8";
        private const string MP_SUFFIX = " MP";
        #region Constructor
        /// <summary>
        /// Preferences constructor
        /// </summary>
        public Preferences()
        {
            InitializeComponent();

            // Zero height collapses the physical keyboard label and checkbox so they take no space
            // on the page.
            physicalKeyboardLabel.HeightRequest = 0;
            checkKeyboard.HeightRequest = 0;

            Saved += OnPreferencesSaved;
            Cancelled += OnPreferencesCancelled;

            clearTransactionSwitch.IsToggled = DeliveryApp.Instance.ClearTransactionNumAfterSend;
            promptForPhotosSwitch.IsToggled = DeliveryApp.Instance.PromptForAdditionalPhotos;
            promptToConfirmCancel.IsToggled = DeliveryApp.Instance.PromptToConfirmCancel;
            savePhotosSwitch.IsToggled = DeliveryApp.Instance.SavePhoto;
            journeyAwareSwitch.IsToggled = DeliveryApp.Instance.AllowJourneyAware;
            // The handler is attached after the stored value is loaded, so setting the switch at
            // startup does not raise the confirmation prompt.
            journeyAwareSwitch.Toggled += OnJourneyAwareSwitchToggled;
            DeliveryApp.Instance.ShowTodaysJourneyPage = false;

            var device = DependencyService.Get<IDeviceCamera>();
            // The camera choice is shown only on Android devices with a camera, but the picker is
            // still filled, so saving always writes UseVelrodexCamera from its selection.
            cameraMethodLayout.IsVisible = (Device.RuntimePlatform == Device.Android && device.HasCamera);
            cameraPicker.Items.Add("Android Native");
            cameraPicker.Items.Add("VelroDex");
            // Index 1 is "VelroDex" and 0 is "Android Native"; the save handler relies on this
            // order.
            cameraPicker.SelectedIndex = DeliveryApp.Instance.UseVelrodexCamera ? 1 : 0;

            photoSizePicker.Items.Add(AddMegaPixelsFormat(MEGAPX_3));
            photoSizePicker.Items.Add(AddMegaPixelsFormat(MEGAPX_4));
            photoSizePicker.Items.Add(AddMegaPixelsFormat(MEGAPX_6));
            photoSizePicker.Items.Add(AddMegaPixelsFormat(MEGAPX_8));

            // Matches the stored value by its label, e.g. "6" becomes "6 MP" at index 2. A stored
            // value outside the four gives null, IndexOf returns -1 and nothing is selected.
            var photoSize = photoSizePicker.Items.Where(w => w.Equals(AddMegaPixelsFormat(DeliveryApp.Instance.PhotoSizeInMP))).FirstOrDefault();
            photoSizePicker.SelectedIndex = photoSizePicker.Items.IndexOf(photoSize);
        }
        #endregion

        #region Event Handlers
        private static string AddMegaPixelsFormat(string unformattedValue)
        {
            return unformattedValue + MP_SUFFIX;
        }

        private static string RemoveMegaPixelsFormat(string formattedValue)
        {
            // Removes every " MP" in the text, so "8 MP" gives "8".
            return formattedValue.Replace(MP_SUFFIX, string.Empty);
        }
        /// <summary>
        /// OnPreferencesCancelled event handler
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Event arguments</param>
        void OnPreferencesCancelled(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// OnPreferencesSaved event handler
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Event arguments</param>
        async void OnPreferencesSaved(object sender, EventArgs e)
        {

            DeliveryApp deliveryApp = DeliveryApp.Instance;

            deliveryApp.ClearTransactionNumAfterSend = clearTransactionSwitch.IsToggled;
            deliveryApp.PromptForAdditionalPhotos = promptForPhotosSwitch.IsToggled;
            deliveryApp.PromptToConfirmCancel = promptToConfirmCancel.IsToggled;
            deliveryApp.AllowJourneyAware = journeyAwareSwitch.IsToggled;
            deliveryApp.UseVelrodexCamera = (cameraPicker.SelectedIndex == 1);
            deliveryApp.SavePhoto = savePhotosSwitch.IsToggled;
            // Stores only the number, e.g. "6 MP" becomes "6". When no size is selected,
            // SelectedItem is null and the stored value is kept.
            if (photoSizePicker.SelectedItem != null)
                deliveryApp.PhotoSizeInMP = RemoveMegaPixelsFormat(photoSizePicker.SelectedItem.ToString());

            // This runs after the settings above are written, so AllowJourneyAware already holds
            // the new switch state.
            if (deliveryApp.JourneyAwareContext?.HasJourney == true && !deliveryApp.AllowJourneyAware)
            {
                var localDb = new VelroDexDeliveryLocalDB();
                deliveryApp.JourneyAwareContext.GetCurrentJourney();
                // The journey's images are deleted before the journey itself.
                await localDb.DeleteImagesFromJourney();
                await localDb.DeleteJourney();
            }
        }

        private async void OnJourneyAwareSwitchToggled(object sender, ToggledEventArgs e)
        {
            // e.Value is the new switch state, so the prompt appears only when the switch is
            // turned off.
            if (!e.Value) //Switched to off
            {
                var app = DeliveryApp.Instance;

                if (app.JourneyAwareContext?.HasJourney == true)
                {
                    if (!await Alert.DisplayAlertPrompt(app.ApplicationName, $"You are currently in the middle of a {app.JourneyNaming}. Setting this option to 'No' will remove your current {app.JourneyNaming} from your device. Do you wish to proceed with this change ?"
                                                       , "OK", "Cancel"))
                    {
                        // Turning the switch back on raises Toggled again with Value true, which
                        // this handler ignores, so the prompt is not shown a second time.
                        journeyAwareSwitch.IsToggled = true;
                    }
                }
            }
        }
        #endregion
    }
}
