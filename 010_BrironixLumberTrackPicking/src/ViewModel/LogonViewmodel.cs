using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Exposes logon fields to the page; it takes the session and any remembered user name from the
    /// running App when constructed.
    /// </summary>
    public class LogonViewModel : INotifyPropertyChanged
    {
        public ISession session;
        private string userName = null;
        private string password = null;
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    OnPropertyChanged(nameof(UserName));
                    // Logon availability depends only on the user name, so its binding is
                    // refreshed whenever the name changes.
                    OnPropertyChanged(nameof(IsLogonEnabled));
                }
            }
        }
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        /// <summary>
        /// This property determines if a logon can occur,
        /// which requires a user name to be entered.
        /// </summary>
        public bool IsLogonEnabled
        {
            get
            {
                // A null or empty user name disables logon; the password may be empty.
                return !string.IsNullOrEmpty(this.UserName);
            }
        }

        /// <summary>
        /// This property determines if the offline button is shown.
        /// This depends on whether the session has been authorized for the first time.
        /// </summary>
        public bool ShowOfflineButton
        {
            get
            {
                // Read from the session on each get, and no change notification is raised for it,
                // so the page sees only the value at binding time.
                return this.session.IsFirstTimeAuthorized;
            }
        }

        /// <summary>
        /// This property retrieves the login image
        /// in accordance with the screen magnitude determined
        /// from how large the current resolution of the device is.
        /// </summary>
        public string LogonImage
        {
            get
            {
                //We define the login image size for image size magnitude of 3
                return Util.GetScreenMagnitude() != Util.ScreenMagnitude.IPHONE6 ? "logon_regular.png" : "logon_small.png";
            }
        }

        /// <summary>
        /// Retrieves the page title
        /// </summary>
        public string Title { get; private set; }

        public LogonViewModel()
        {
            Title = "LumberTrack Picking";           
            App app = (App)Application.Current;
            session = app.Session;
            // Assigns the backing field directly, so no PropertyChanged fires here; bindings read
            // the value when they attach.
            if (!String.IsNullOrEmpty(app.Username))
                userName = app.Username;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public async Task<bool> Authorize() 
        {
            // Passes the current name and password as they stand, including a null password if
            // none was entered.
            return await session.Connect(this.UserName, this.Password);
        }
    }
}
