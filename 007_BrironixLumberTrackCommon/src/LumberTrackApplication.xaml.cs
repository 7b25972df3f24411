using System;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;

using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;

namespace Brironix.LumberTrack.Common
{
	/// <summary>
	/// Handle Lumbertrack Configuration & session
	/// </summary>
    public abstract partial class LumberTrackApplication : Application, ILumberTrackApp
	{
		#region Constant Variables
		private const string URL = "Url";
		private const string TIMEOUT = "Timeout";
		private const string URLALTERNATIVE = "UrlAlt";
		private const string TIMEOUTALTERNATIVE = "TimeoutAlt";
		private const string USERNAME = "Username";
        private const string ISURLVALID = "IsUrlValid";
        private const string ISDEVICELICENSED = "IsDeviceLicensed";
        private const string MACADDRESS = "MacAddress";
		#endregion

		#region Abstract Methods
		/// <summary>
		/// Type of the sesseion/the business object to use.
		/// </summary>
		/// <value>The type of the settings.</value>
		public abstract ApplicationType SettingsType { get; }
		/// <summary>
		/// Session of the business object type.
		/// </summary>
		/// <value>The session.</value>
		public abstract ISession Session { get; }

		/// <summary>
		/// It is use to reset value for auto generation.
		/// </summary>
		public abstract void Reset();
		#endregion

		public event EventHandler<MessageEventArgs> MessageShowed;
		public event EventHandler<MessageEventArgs> PromptDisplayed;

		/// <summary>
		/// To handle used by UIPage.xaml kebard notification
		/// </summary>
		public event EventHandler KeyboardHidden;

		public bool IsInSplitMode { get; set; }

		/// <summary>
		/// To Invoke Hide keyboard event.
		/// </summary>
		public void HideKeyboard()
		{
			KeyboardHidden?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LumberTrackApplication"/> class.
		/// </summary>
		public LumberTrackApplication()
		{
			InitializeComponent();
            AppVersion = GetApplicationVersion();
		}

        private string GetApplicationVersion()
        {
            // Reads the file version attribute from the assembly of the concrete subclass, so the
            // version comes from the app project that derives from this class.
            string version = this.GetType().GetTypeInfo().Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            string[] versionArray = version.Split('.');
            return versionArray[0] + "." + versionArray[1] + "." + versionArray[2];
        }

        public string AppVersion { get; private set; }

        #region Properties
        /// <summary>
        /// Uri of the Server (WebService API Controller)
        /// </summary>
        /// <value>The URI.</value>
        public Uri Uri
		{
			get
			{
				// Throws when Url is empty or not absolute, so read this only after a server
				// address has been stored.
				return new Uri(Url);
			}
		}
        /// <summary>
        /// BaseUrl of the api.
        /// </summary>
        /// <value>The URL.</value>
        public string Url
		{
			get
			{
				// Settings live in the Application.Current property bag, so all instances share
				// them and they persist across launches; a missing key reads as an empty string.
				return Current.Properties.ContainsKey(URL) ? (string)Current.Properties[URL] : string.Empty;
			}
			set
			{
				Current.Properties[URL] = value;
				// The save is started but not awaited, so a setter returns before the value is
				// written to storage.
				Current.SavePropertiesAsync();
			}
		}

        public string MacAddress
        {
            get
            {
                return Current.Properties.ContainsKey(MACADDRESS) ? (string)Current.Properties[MACADDRESS] : string.Empty;
            }
            set
            {
                Current.Properties[MACADDRESS] = value;
                Current.SavePropertiesAsync();
            }
        }

		public string UrlAlternative
		{
			get
			{
				return Current.Properties.ContainsKey(URLALTERNATIVE) ? (string)Current.Properties[URLALTERNATIVE] : string.Empty;
			}
			set
			{
				Current.Properties[URLALTERNATIVE] = value;
				Current.SavePropertiesAsync();
			}
		}
        /// <summary>
        /// Indicates whether the Base URL is valid or not
        /// </summary>
        public bool IsUrlValid
        {
            get
            {
                // A flag never stored reads as false.
                return Current.Properties.ContainsKey(ISURLVALID) ? (bool)Current.Properties[ISURLVALID] : false;
            }
            set
            {
                Current.Properties[ISURLVALID] = value;
                Current.SavePropertiesAsync();
            }
        }

        public bool IsDeviceLicensed
        {
            get
            {
                return Current.Properties.ContainsKey(ISDEVICELICENSED) ? (bool)Current.Properties[ISDEVICELICENSED] : false;
            }
            set
            {
                Current.Properties[ISDEVICELICENSED] = value;
                Current.SavePropertiesAsync();
            }
        }

		/// <summary>
		/// Timeout in seconds.
		/// </summary>
		/// <value>The timeout.</value>
		public int Timeout
		{
			get
			{
				// Stored as a boxed int, so the value in the bag must be an int or the cast
				// throws; a missing key reads as 0 seconds.
				return Current.Properties.ContainsKey(TIMEOUT) ? (int)Current.Properties[TIMEOUT] : 0;
			}
			set
			{
				Current.Properties[TIMEOUT] = value;
				Current.SavePropertiesAsync();
			}
		}

		/// <summary>
		/// Alternative-timeout in seconds.
		/// </summary>
		/// <value>The timeout Alternative.</value>
		public int TimeoutAlternative
		{
			get
			{
				return Current.Properties.ContainsKey(TIMEOUTALTERNATIVE) ? (int)Current.Properties[TIMEOUTALTERNATIVE] : 0;
			}
			set
			{
				Current.Properties[TIMEOUTALTERNATIVE] = value;
				Current.SavePropertiesAsync();
			}
		}

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		public string Username
		{
			get
			{
				return Current.Properties.ContainsKey(USERNAME) ? (string)Current.Properties[USERNAME] : string.Empty;
			}
			set
			{
				Current.Properties[USERNAME] = value;
				Current.SavePropertiesAsync();
			}
		}

		/// <summary>
		/// Gets or sets the tallyman handler.
		/// </summary>
		/// <value>The tallyman handler.</value>
		public ITallymanHandler TallymanHandler { get; set; }

        public Page CurrentPage { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Displays the specified message by raising the message event on the main thread.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="title">Title.</param>
        public void ShowMessage(string message, string title)
		{
			// Handlers run on the UI thread even when the caller is on a worker thread, and only
			// after this method has returned.
			Device.BeginInvokeOnMainThread(() =>
			{
				MessageShowed?.Invoke(this, new MessageEventArgs(message, title));
			});
		}

        /// <summary>
        /// Message Display on the page.
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        /// <param name="accept">Accept.</param>
        /// <param name="cancel">Cancel.</param>
        /// <param name="placeholder">Placeholder.</param>
        /// <param name="maxLength">Max length.</param>
        /// <param name="keyboard">Keyboard.</param>
        /// <param name="initialValue">Initial value.</param>
        public async Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1, Keyboard keyboard = null, string initialValue = "")
		{
			// This source is handed to the handler but not awaited here; the result comes from the
			// prompt arguments instead.
			var tcs = new TaskCompletionSource<string>();

			var args = new Xamarin.Forms.Internals.PromptArguments(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue);
			// With no subscriber nobody completes the arguments' result task, so the awaiting
			// caller stays suspended.
			PromptDisplayed?.Invoke(this, new MessageEventArgs(message, title, tcs, args));
			return await args.Result.Task;
		}

		#endregion
	}
}
