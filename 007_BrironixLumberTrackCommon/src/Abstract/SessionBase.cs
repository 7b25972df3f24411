using System;
using System.Net;
using System.Threading.Tasks;

using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;

using Xamarin.Forms;


namespace Brironix.LumberTrack.Common.Abstract
{
    /// <summary>
    /// Base for a web API session; subclasses supply the sign-in and sign-out paths and keep the
    /// user and URL flag in the app settings.
    /// </summary>
    public abstract class SessionBase : ISession, IDisposable
    {
        #region Abstract Methods

        public event EventHandler ConnectionChange;
        public virtual string ResolveAuthorizationUrl()
        {
            throw new NotImplementedException("No implementation of this method, this has to be overriden on Session App Implementation");
        }

        public virtual string ResolveDisconnectUrl()
        {
            throw new NotImplementedException("No implementation of this method, this has to be overriden on Session App Implementation");
        }

        public virtual void SetSessionValues()
        {
            throw new NotImplementedException("No implementation of this method, this has to be overriden on Session App Implementation");
        }
        #endregion

        private Cookie cookie;
        /// <summary>
        ///  Indicates whether this instance is connected (client's perspective)
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Indicates whether this instance is first time authorized.
        /// </summary>
        /// <value><c>true</c> if this instance is first time authorized; otherwise, <c>false</c>.</value>
        public bool IsFirstTimeAuthorized
        {
            get
            {
                // Backed by the persisted IsUrlValid flag, so a successful sign-in survives an app
                // restart.
                return ((ILumberTrackApp)LumberTrackApplication.Current).IsUrlValid;
            }
            private set
            {
                ((ILumberTrackApp)LumberTrackApplication.Current).IsUrlValid = value;
            }
        }

        /// <summary>
        /// Indicates whether this instance is wifi connected.
        /// </summary>
        /// <value><c>true</c> if this instance is wifi connected; otherwise, <c>false</c>.</value>
        public bool IsWifiConnected { get; set; }

        public SessionBase()
        {
            // Resolves the platform service when built, so a session cannot be made before that
            // service is registered.
            IsWifiConnected = DependencyService.Get<IDependencyWebServicePortalData>().IsOnline();
        }

        public Cookie Cookie
        {
            get
            {
                return cookie;
            }
            set
            {
                cookie = value;
                // Raised on every assignment, including Disconnect setting null, even when the
                // value is unchanged.
                if (ConnectionChange != null)
                {
                    ConnectionChange(this, new EventArgs());
                }
            }
        }


        /// <summary>
        /// Indicates who logged.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get
            {
                return ((ILumberTrackApp)LumberTrackApplication.Current).Username;
            }
            private set
            {
                ((ILumberTrackApp)LumberTrackApplication.Current).Username = value;
            }
        }

        /// <summary>
        /// Indicates what base url to use
        /// </summary>
        /// <value>The base URL.</value>
        public string BaseUrl
        {
            get
            {
                return ((ILumberTrackApp)LumberTrackApplication.Current).Url;
            }
        }

        public bool ErrorStop { get; set; }

        #region Methods

        /// <summary>
        /// Signouts from the server manually, can usually ignored this method as this will be called when closing the page.
        /// </summary>
        public void Disconnect()
        {
            // Only clears local state; no request reaches the server, unlike SignOut.
            Cookie = null;
            IsConnected = false;
        }

        /// <summary>
        /// Authenticates against the API server.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="password">Password.</param>
        public async Task<bool> Connect(string user, string password)
        {
                // The resolved path is joined to BaseUrl, so a leading slash replaces any path in
                // the base; an empty BaseUrl throws.
                using (var request = new HttpRequest(new Uri(new Uri(BaseUrl), ResolveAuthorizationUrl())))
                {
                    var x = await request.Authenticate(user, password);
                    if (x)
                    {
                        // State changes only on success; a failed sign-in leaves the previous user
                        // and flags as they were.
                        IsFirstTimeAuthorized = true;
                        Username = user;
                        IsConnected = true;
                    }
                    return x;
                }
        }

        /// <summary>
        /// Disconnect from API Server. 
        /// </summary>
        /// <returns><c>true</c>, if out was signed, <c>false</c> otherwise.</returns>
        public async Task<bool> SignOut()
        {
                using (var request = new HttpRequest(new Uri(new Uri(BaseUrl), ResolveDisconnectUrl())))
                {
                    var x = await request.Disconnect();
                    if (x)
                    {
                        // Clears the persisted flag only when the server confirms; the Cookie is
                        // left in place.
                        IsFirstTimeAuthorized = false;
                        IsConnected = false;
                    }

                    return x;
                }
        }
        #endregion

        /// <summary>
        /// Dispose from API Server. 
        /// </summary>
        public void Dispose() 
        {
            // Disposing only drops local state and makes no sign-out request.
            Disconnect();
        }
    }
}
