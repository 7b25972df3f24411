/*
 * Supplies footer status bar text: the app version on the left, nothing in the centre, and the
 * connected user's name on the right.
 */
using System;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Objects;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class HHFooterStatusBarViewModel : BaseViewModel
    {
        #region ***** private variables *****

        private ILumberTrackApp app;

        #endregion

        #region ***** constructor *****

        public HHFooterStatusBarViewModel()
        {
            // Application.Current is cast with "as", so app is null when the running application
            // does not implement ILumberTrackApp; each getter checks for that.
            this.app = Application.Current as ILumberTrackApp;

        }

        #endregion

        #region ***** public properties *****

        public string TextLeft
        {
            // Returns an empty string when app is null.
            get { return app != null ? app.AppVersion : String.Empty;}
        }

        public string TextCenter
        {
            get { return String.Empty; }
        }

        public string TextRight
        {
            get
            {
                 string result = String.Empty;

                 if (this.app != null)
                 {
                    if (this.app?.Session != null)
                    {
                        // Stays empty unless a session exists and reports itself connected.
                        result = app.Session.IsConnected ? app.Session.Username : result;
                    }
                 }

                 return result;
            }
        }

        #endregion
    }
}
