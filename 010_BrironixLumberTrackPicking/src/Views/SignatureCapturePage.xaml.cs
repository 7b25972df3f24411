/*
 * Shows a stored signature or captures a new one on a pad, and saves it through the view model. On
 * appearing, if the view model's signature lookup has no errors and the user is not a driver, the
 * stored base64 image is decoded and shown in the image frame; a malformed string falls back to
 * the pad. Save first checks Wi-Fi through the session. It then either hands the pad image to the
 * view model and pops the page, or, when a stored image is showing, switches to the pad so a new
 * signature can be drawn. The hasProfile flag ties these steps together by deciding which box is
 * visible and what Save does.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common.Exceptions;
using Xamarin.Forms.Xaml;
using System.IO;

namespace Brironix.LumberTrack.Picking.Views
{
	public partial class SignatureCapturePage : HHStatusBarContentPage
	{
        #region Private Members

        bool ShowEntry = true;

        SignatureCaptureViewModel signatureModel;
        /// <summary>
        /// True only while a decoded stored image is shown; Save reads it to choose between saving
        /// the pad and switching to the pad.
        /// </summary>
        private bool hasProfile = false;
        string image = String.Empty;
        private Session session;

        #endregion

        #region Constructor
		/// <summary>
		/// Chains to the model constructor first, so the components, session and binding exist
		/// before the shipment controls are hidden to match the view model flag.
		/// </summary>
		public SignatureCapturePage()
            : this(new SignatureCaptureViewModel())
		{
            // Remove this line if shipment is required
            this.signatureModel.ShowEntry = false;
            this.shpNumLabel.IsVisible = signatureModel.ShowEntry;
            this.entryShpNumValue.IsVisible = signatureModel.ShowEntry;
		}
        
        /// <summary>
        /// Casts Application.Current to App to read the session, so the page must be built inside
        /// that app.
        /// </summary>
        public SignatureCapturePage(SignatureCaptureViewModel model)
		{
			InitializeComponent();
            var app = (App)Application.Current;
            this.session = (Session)app.Session;
			this.signatureModel = model;
			this.BindingContext = this.signatureModel;
		}

        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (signatureModel.Signature.RootGetSignature.errors.Count == 0 && !signatureModel.IsDriver)
            {
                try
                {
                    this.image = signatureModel.Signature.RootGetSignature.image; // image here is the signature to show in Reprinting mode

                    // A malformed string throws FormatException, which is handled below by
                    // showing the pad.
                    byte[] imageBase64Data = Convert.FromBase64String(image);

                    // Set only after decoding succeeds, so a FormatException leaves the pad
                    // visible with the flag false.
                    hasProfile = true;

                    // The factory builds a fresh MemoryStream over the same bytes each time the
                    // image source asks for one.
                    ImageFromDB.Source = ImageSource.FromStream(() => new MemoryStream(
                        imageBase64Data));

                    ValidateSignatureBox();
                }
                catch (FormatException)
                {
                    hasProfile = false;
                    ValidateSignatureBox();
                }
                catch (AggregateException ex)
                {
                    // Only a PickingRemoteException inside the aggregate resets the app; any other
                    // inner exception is swallowed and the page stays as it is.
                    if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                }
            }
        }

        /// <summary>
        /// Keeps exactly one of the pad and the image frame visible, chosen by hasProfile.
        /// </summary>
        private void ValidateSignatureBox()
        {
            if (hasProfile)
            {
                padView.IsVisible = false;
                imageFrame.IsVisible = true;
            }
            else
            {
                padView.IsVisible = true;
                imageFrame.IsVisible = false;
            }
        }

        /// <summary>
        /// Caller clears hasProfile right after this, so the next Save stores the drawn signature.
        /// </summary>
        private void SetSignatureBoxesToAdd()
        {
            padView.IsVisible = true;
            imageFrame.IsVisible = false;
        }

        private async void SaveClicked(object sender, EventArgs e)
        {
            try
            {
                var hasConnection = await ValidateConnectivity();

                if (!hasConnection)
                    return;

                if (!hasProfile)
                {
                    // Accept is called before reading Signature; a null signature means nothing
                    // was drawn, which gets an alert and keeps the page open.
                    padView.Accept();
                    if (padView.Signature != null)
                    {
                        if (signatureModel.ShowEntry)
                        {
                            // When the shipment entry is shown, a null or empty number stops the
                            // save and leaves the page open.
                            if (!String.IsNullOrEmpty(signatureModel.ShipmentNumber))
                            {
                                byte[] imageData = await padView.GetImageAsync();

                                signatureModel.SignatureArray = imageData;

                                signatureModel.SetSignature();
                            }
                            else
                            {
                                await MessageBox.Alert("Please, enter a valid Shipment Number.", false, false, true, false);
                                return;
                            }
                        }
                        else
                        {
                            byte[] imageData = await padView.GetImageAsync();

                            signatureModel.SetSignatureForUser(imageData);
                        }

                        // The result message is shown either way, and the page is popped even when
                        // the save reported an error.
                        if (signatureModel.Error)
                        {
                            await MessageBox.Alert(signatureModel.ErrorMessage, false, false, true, false);
                        }
                        else
                        {
                            await MessageBox.Alert(signatureModel.OkMessage, false, false, false, false);
                        }

                        await this.Navigation.PopAsync();
                    }
                    else
                    {
                        await MessageBox.Alert("Please, enter in a signature.", false, false, true, false);
                    }
                }
                else //In Reprint mode, to enable only View images and to be able to print
                {
                    SetSignatureBoxesToAdd();
                    hasProfile = false;
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
            }
        }

        /// <summary>
        /// Runs the check on the thread pool; when Wi-Fi is off it alerts and returns false, which
        /// makes Save return without saving.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () => {
                if (!(session.IsWifiConnected))
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
                    return false;
                }

                return true;
            });

        }
    }
}
