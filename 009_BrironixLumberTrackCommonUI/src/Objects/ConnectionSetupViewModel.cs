/*
 * View model for a connection setup screen, bound through INotifyPropertyChanged. The constructor
 * picks label texts and section visibility by the running app's settings type, then loads the
 * stored URLs and timeouts from the current application into the backing fields. TestUrl checks
 * the entered addresses over HTTP and through a platform dependency service, writes accepted
 * values back to the application, and registers the device to learn whether it is licensed. On a
 * false result, ErrorMessage holds the reason. TestUrl stores the application in currentApp, and
 * ValidateDevice reads that field.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Objects
{
	public class ConnectionSetupViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The timeout fields hold text as typed in the UI. They are parsed to int only when
        /// written back to the application.
        /// </summary>
        private string _timeout;
        private string _urlAlt;
        private string _timeoutAlt;
        /// <summary>
        /// Backs IsVisibleOffLineStackLayout, which shows the section bound to the alternative URL
        /// and timeout.
        /// </summary>
        private bool _isvisibleoffline;
        private bool _isvisibleonlinestacklayout;
        private string _deflabeltopic;
        private string _deflabeltopictimeout;
        private string _deflabelurl;
        private string _deflabeltimeout;
        private string _altlabeltopic;
        private string _altlabeltopictimeout;
        private string _altlabelurl;
        private string _altlabeltimeout;
        private const string PLEASE_ENTER_VALID_URL = "Please, enter a valid URL for web services";
        /// <summary>
        /// Nothing in this class reads or writes it.
        /// </summary>
        public string TestLogin { get; set; }

        /// <summary>
        /// Starts empty, but the constructor always replaces it with a stored or fallback URL.
        /// </summary>
        private string _url = "";

        public string Url
        {
            get { return _url; }
            set
            {
                // Each setter raises PropertyChanged only when the value really changes, comparing
                // strings by value. The name passed must match the property name exactly, or
                // bindings will not refresh.
                if (_url != value)
                {
                    _url = value;
                    OnPropertyChanged("Url");
                }
            }
        }

        public string Timeout
        {
            get { return _timeout; }
            set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    OnPropertyChanged("Timeout");
                }
            }
        }

        public string UrlAlternative
        {
            get { return _urlAlt; }
            set
            {
                if (_urlAlt != value)
                {
                    _urlAlt = value;
                    OnPropertyChanged("UrlAlternative");
                }
            }
        }

        public string TimeoutAlternative
        {
            get { return _timeoutAlt; }
            set
            {
                if (_timeoutAlt != value)
                {
                    _timeoutAlt = value;
                    OnPropertyChanged("TimeoutAlternative");
                }
            }
        }

        /// <summary>
        /// Set true for every settings type, so the alternative URL section is always visible.
        /// </summary>
        public bool IsVisibleOffLineStackLayout
        {
            get { return _isvisibleoffline; }
            set
            {
                if (_isvisibleoffline != value)
                {
                    _isvisibleoffline = value;
                    OnPropertyChanged("IsVisibleOffLineStackLayout");
                }
            }
        }

        /// <summary>
        /// True for Picking and MobileSawmill, where both URL sections are edited. False for other
        /// types, which edit only the alternative URL under the plain web-service labels.
        /// </summary>
        public bool IsVisibleOnLineStackLayout
        {
            get { return _isvisibleonlinestacklayout; }
            set
            {
                if (_isvisibleonlinestacklayout != value)
                {
                    _isvisibleonlinestacklayout = value;
                    OnPropertyChanged("IsVisibleOnLineStackLayout");
                }
            }
        }

        public string DefaultLabelTopic
        {
            get { return _deflabeltopic; }
            set
            {
                if (_deflabeltopic != value)
                {
                    _deflabeltopic = value;
                    OnPropertyChanged("DefaultLabelTopic");
                }
            }
        }
        public string DefaultLabelTopicTimeOut
        {
            get { return _deflabeltopictimeout; }
            set
            {
                if (_deflabeltopictimeout != value)
                {
                    _deflabeltopictimeout = value;
                    OnPropertyChanged("DefaultLabelTopicTimeOut");
                }
            }
        }
        public string DefaultLabelURL
        {
            get { return _deflabelurl; }
            set
            {
                if (_deflabelurl != value)
                {
                    _deflabelurl = value;
                    OnPropertyChanged("DefaultLabelURL");
                }
            }
        }
        public string DefaultLabelTimeout
        {
            get { return _deflabeltimeout; }
            set
            {
                if (_deflabeltimeout != value)
                {
                    _deflabeltimeout = value;
                    OnPropertyChanged("DefaultLabelTimeout");
                }
            }
        }

        public string AlternativeLabelTopic
        {
            get { return _altlabeltopic; }
            set
            {
                if (_altlabeltopic != value)
                {
                    _altlabeltopic = value;
                    OnPropertyChanged("AlternativeLabelTopic");
                }
            }
        }
        public string AlternativeLabelTopicTimeOut
        {
            get { return _altlabeltopictimeout; }
            set
            {
                if (_altlabeltopictimeout != value)
                {
                    _altlabeltopictimeout = value;
                    OnPropertyChanged("AlternativeLabelTopicTimeOut");
                }
            }
        }
        public string AlternativeLabelURL
        {
            get { return _altlabelurl; }
            set
            {
                if (_altlabelurl != value)
                {
                    _altlabelurl = value;
                    OnPropertyChanged("AlternativeLabelURL");
                }
            }
        }
        public string AlternativeLabelTimeout
        {
            get { return _altlabeltimeout; }
            set
            {
                if (_altlabeltimeout != value)
                {
                    _altlabeltimeout = value;
                    OnPropertyChanged("AlternativeLabelTimeout");
                }
            }
        }
        /// <summary>
        /// Reads the value live from Application.Current on each access. The cast throws
        /// InvalidCastException if the running application does not implement ILumberTrackApp.
        /// </summary>
        public ApplicationType SettingsType
        {
            get { return ((ILumberTrackApp)Application.Current).SettingsType; }
        }

        /// <summary>
        /// Fallback timeout in seconds, used both as the HttpRequest timeout text and, parsed to
        /// 60, as the value stored when the entered timeout is empty or not an integer.
        /// </summary>
        public string SuggestedTimeout
        {
            get { return "60"; }
        }

        public string Title
        {
            get { return "Connection Setup"; }
        }

        /// <summary>
        /// Set just before a false result, so callers read it after awaiting TestUrl. It is never
        /// cleared here, so it keeps the last failure text after a later success.
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Set only by TestUrl_OLD, when both URLs are empty. It is never reset to false.
        /// </summary>
        public bool isEmptyValues { get; set; }
        public ConnectionSetupViewModel()
        {
            // Picking and MobileSawmill get identical label sets. Any other type reuses the
            // primary web-service wording on the alternative labels and hides the primary section.
            if (SettingsType == ApplicationType.Picking)
            {
                DefaultLabelTopic = "Web Services URL";
                DefaultLabelURL = "Base URL for web services:";
                DefaultLabelTopicTimeOut = "Web Services Timeout";
                DefaultLabelTimeout = "Connection timeout in seconds:";
                AlternativeLabelTopic = "Offline Web Services URL";
                AlternativeLabelURL = "Base URL  for offline web services:";
                AlternativeLabelTopicTimeOut = "Offline Web Services Timeout";
                AlternativeLabelTimeout = "Offline Web Services Connection timeout in seconds:";
                IsVisibleOffLineStackLayout = true;
                IsVisibleOnLineStackLayout = true;
            }
            else if (SettingsType == ApplicationType.MobileSawmill)
            {
                DefaultLabelTopic = "Web Services URL";
                DefaultLabelURL = "Base URL for web services:";
                DefaultLabelTopicTimeOut = "Web Services Timeout";
                DefaultLabelTimeout = "Connection timeout in seconds:";
                AlternativeLabelTopic = "Offline Web Services URL";
                AlternativeLabelURL = "Base URL  for offline web services:";
                AlternativeLabelTopicTimeOut = "Offline Web Services Timeout";
                AlternativeLabelTimeout = "Offline Web Services Connection timeout in seconds:";
                IsVisibleOffLineStackLayout = true;
                IsVisibleOnLineStackLayout = true;
            }
            else
            {
                IsVisibleOnLineStackLayout = false;
                IsVisibleOffLineStackLayout = true;
                AlternativeLabelTopic = "Web Services URL";
                AlternativeLabelURL = "Base URL for web services:";
                AlternativeLabelTopicTimeOut = "Web Services Timeout";
                AlternativeLabelTimeout = "Connection timeout in seconds:";
            }
            // Fallback for the alternative URL when the application has none stored.
            defaultURL = "http://servername/LumberTrackServices/MobileService.asmx";
            var URL = ((ILumberTrackApp)Application.Current).Url;
            var timeoutInSeconds = ((ILumberTrackApp)Application.Current).Timeout;
            var URLAlternative = ((ILumberTrackApp)Application.Current).UrlAlternative;
            var timeoutInSecondsAlternative = ((ILumberTrackApp)Application.Current).TimeoutAlternative;
            // Writes the backing fields directly, so no PropertyChanged is raised. That is
            // harmless because nothing is bound yet while the constructor runs.
            _url = string.IsNullOrEmpty(URL) ? "http://servername:8910/LumberTrack" : URL;
            _urlAlt = string.IsNullOrEmpty(URLAlternative) ? defaultURL : URLAlternative;
            // A stored timeout of 0 counts as unset and leaves the field null, so tests fall back
            // to SuggestedTimeout. Example: a stored 30 becomes "30", while a stored 0 leaves null
            // and the check uses "60".
            _timeout = timeoutInSeconds == 0 ? _timeout : timeoutInSeconds.ToString();
            _timeoutAlt = timeoutInSecondsAlternative == 0 ? _timeoutAlt : timeoutInSecondsAlternative.ToString();
        }
	    /// <summary>
	    /// Assigned at the start of TestUrl. ValidateDevice dereferences it, so ValidateDevice must
	    /// run only after TestUrl has set it.
	    /// </summary>
	    ILumberTrackApp currentApp;
        private string defaultURL;

        /// <summary>
        /// For Picking, it checks the primary URL when present, then the alternative URL through
        /// the dependency service. The alternative result decides the outcome whenever an
        /// alternative URL is given. For other types, an empty alternative URL stores the empty
        /// value and the parsed timeout and returns true without any network check.
        /// </summary>
        public Task<bool> TestUrl_OLD()
        {
            return Task.Run(async () =>
            {
                var app = ((ILumberTrackApp)Application.Current);
                var result = false;
                try
                {
                    if (((ILumberTrackApp)Application.Current).SettingsType == ApplicationType.Picking)
                    {
                        if (string.IsNullOrEmpty(UrlAlternative) && string.IsNullOrEmpty(Url))
                            isEmptyValues = true;

                        if (!string.IsNullOrEmpty(Url))
                        {
                            result = await TestOriginalURL(ApplicationType.Picking);
                            if (!result)
                                ErrorMessage = PLEASE_ENTER_VALID_URL;
                        }
                        else
                        {
                            app.Url = string.Empty;
                            result = true;
                        }

                        if (!string.IsNullOrEmpty(UrlAlternative))
                        {
                            app.UrlAlternative = UrlAlternative;

                            if (await DependencyService.Get<IDependencyWebServicePortalData>()
                            .TestUrlAlternative())
                                return true;

                            ErrorMessage = "Please, enter a valid URL for offline web services";
                            return false;
                        }

                        app.UrlAlternative = string.Empty;
                        return result;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(UrlAlternative))
                        {
                            app.UrlAlternative = UrlAlternative;
                            var timeoutConverted = 0;
                            // TryParse leaves 0 in the out variable on failure, but the ternary
                            // then uses SuggestedTimeout instead. Example: "abc" gives 60.
                            timeoutConverted = int.TryParse(TimeoutAlternative, out timeoutConverted) ? timeoutConverted : Int32.Parse(SuggestedTimeout);
                            app.TimeoutAlternative = timeoutConverted;
                            return true;
                        }

                        if (!await TestOriginalURL(ApplicationType.LumberTrack))
                        {
                            ErrorMessage = PLEASE_ENTER_VALID_URL;
                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    throw new WebException("Unable to check server availability, verify that URL value is valid", e);
                }
            });
        }

        /// <summary>
        /// Runs on a worker thread and resolves to true when the settings are accepted. Picking and
        /// MobileSawmill require the alternative URL. They register the device with it and store it
        /// on the application before the dependency-service check, because that check works from
        /// the stored value. Only then is the optional primary URL tested. Any exception, including
        /// one from the dependency service, is rethrown as a WebException whose message carries the
        /// inner message.
        /// </summary>
        public Task<bool> TestUrl()
	    {
            return Task.Run(async () =>
            {
                // Must be set before ValidateDevice runs, because ValidateDevice dereferences it.
                currentApp = ((ILumberTrackApp)Application.Current);
                try
                {
                    if (((ILumberTrackApp)Application.Current).SettingsType == ApplicationType.Picking)
                    {
                        if(string.IsNullOrEmpty(UrlAlternative))
                        {
                            ErrorMessage = "Please, enter a valid URL for offline web services";
                            return false;
                        }

                        // Device registration happens before any availability check, so
                        // IsDeviceLicensed is current when the branches below read it.
                        await ValidateDevice(UrlAlternative);
                        currentApp.UrlAlternative = UrlAlternative;

                        if (await DependencyService.Get<IDependencyWebServicePortalData>()
                         .TestUrlAlternative())
                        {
                            if (!string.IsNullOrEmpty(Url))
                            {
                                if (await TestOriginalURL(ApplicationType.Picking))
                                {
                                    if (currentApp.IsDeviceLicensed)
                                        return true;

                                    ErrorMessage = "You have exceeded the license count.";
                                    return false;
                                }

                                ErrorMessage = PLEASE_ENTER_VALID_URL;
                                return false;
                            }
                            else
                            {
                                // An empty primary URL is accepted and recorded as empty on the
                                // application, so only the alternative service is configured.
                                currentApp.Url = string.Empty;

                                if (currentApp.IsDeviceLicensed)
                                    return true;
                                else
                                {
                                    ErrorMessage = "You have exceeded the license count.";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Clears the alternative URL stored a few lines earlier, so a failing
                            // address does not stay saved.
                            currentApp.UrlAlternative = string.Empty;
                            ErrorMessage = "Please, enter a valid URL for offline web services";
                            return false;
                        }
                    }
                    else if (((ILumberTrackApp)Application.Current).SettingsType == ApplicationType.MobileSawmill)
                    {
                        if (string.IsNullOrEmpty(UrlAlternative))
                        {
                            ErrorMessage = "Please, enter a valid URL for offline web services";
                            return false;
                        }
                        await ValidateDevice(UrlAlternative);
                        currentApp.UrlAlternative = UrlAlternative;

                        if (await DependencyService.Get<IDependencyWebServicePortalData>()
                        .TestUrlAlternative())
                        {
                            if (!string.IsNullOrEmpty(Url))
                            {
                                // Calls TestOriginalURL with its default Picking type, which takes
                                // the same HTTP path as MobileSawmill.
                                if (await TestOriginalURL())
                                    return true;

                                ErrorMessage = PLEASE_ENTER_VALID_URL;
                                return false;
                            }
                            else
                            {
                                currentApp.Url = string.Empty;

                                if (currentApp.IsDeviceLicensed)
                                    return true;
                                else
                                {
                                    ErrorMessage = "You have exceeded the license count.";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            currentApp.UrlAlternative = string.Empty;
                            ErrorMessage = "Please, enter a valid URL for offline web services";
                            return false;
                        }
                    }
                    else
                    {
                        // For other settings types, TestOriginalURL(LumberTrack) checks
                        // UrlAlternative with TimeoutAlternative and stores both on the
                        // application. Only after that succeeds is the device registered against
                        // the same URL.
                        if (!await TestOriginalURL(ApplicationType.LumberTrack))
                        {
                            ErrorMessage = PLEASE_ENTER_VALID_URL;
                            return false;
                        }

                        await ValidateDevice(UrlAlternative);

                        if (!currentApp.IsDeviceLicensed)
                        {
                            ErrorMessage = "You have exceeded the license count.";
                            // Undoes the URL that TestOriginalURL stored, so an unlicensed device
                            // keeps no alternative URL.
                            currentApp.UrlAlternative = string.Empty;

                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    throw new WebException("Unable to check server availability, verify that URL value is valid. Reason: " + e.Message, e);
                }
            });
        }

        /// <summary>
        /// Resets IsDeviceLicensed to true, then lets the registration response switch it off.
        /// Requires currentApp to be set already.
        /// </summary>
        public Task ValidateDevice(string url = null)
        {
            return Task.Run(async () =>
            {
                currentApp.IsDeviceLicensed = true;
                // The type name is uppercased, so ApplicationType.Picking is sent as "PICKING".
                // The reply is split on commas, and any element exactly equal to "FALSE" marks the
                // device unlicensed. Example: "TRUE,FALSE" gives false. A lowercase "false" or an
                // empty reply leaves it true.
                foreach (var val in (await DependencyService.Get<IDependencyWebServicePortalData>().RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper(), url)).Split(','))
                    if (val == "FALSE")
                        currentApp.IsDeviceLicensed = false;
            });
        }


        /// <summary>
        /// Checks reachability with HttpRequest.CheckAvailability. Picking and MobileSawmill test
        /// Url with Timeout. LumberTrack tests UrlAlternative with TimeoutAlternative. Any other
        /// type returns false with no request. In every case it finishes by storing the alternative
        /// URL and its timeout on the application.
        /// </summary>
        public Task<bool> TestOriginalURL(ApplicationType appType = ApplicationType.Picking)
        {
            return Task.Run(async () =>
            {
                var app = ((ILumberTrackApp)Application.Current);
                var isvalid = false;

                if (appType == ApplicationType.Picking || appType == ApplicationType.MobileSawmill)
                {
                    using (var httpRequest = new HttpRequest(Url, string.IsNullOrEmpty(Timeout) ? SuggestedTimeout : Timeout))
                    {
                        isvalid = await httpRequest.CheckAvailability();
                    }
                    if (!Url.EndsWith("/"))
                        Url += "/";
                    // Only a reachable URL is stored on the application. On failure it is stored
                    // as empty, but the timeout and IsUrlValid are still written.
                    app.Url = isvalid ? Url : string.Empty;
                    var timeoutConverted = 0;
                    timeoutConverted = int.TryParse(Timeout, out timeoutConverted) ? timeoutConverted : Int32.Parse(SuggestedTimeout);
                    app.Timeout = timeoutConverted;
                    app.IsUrlValid = isvalid;
                }

                if (appType == ApplicationType.LumberTrack)
                {
                    using (var httpRequest = new HttpRequest(UrlAlternative, string.IsNullOrEmpty(TimeoutAlternative) ? SuggestedTimeout : TimeoutAlternative))
                    {
                        isvalid = await httpRequest.CheckAvailability();
                    }
                }

                // Runs for every type, so a Picking check also saves whatever alternative URL is
                // entered, even before that URL itself is tested.
                app.UrlAlternative = UrlAlternative;
                var timeoutAlternativeConverted = 0;
                timeoutAlternativeConverted = int.TryParse(TimeoutAlternative, out timeoutAlternativeConverted) ? timeoutAlternativeConverted : Int32.Parse(SuggestedTimeout);
                app.TimeoutAlternative = timeoutAlternativeConverted;
                return isvalid;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with the given property name when at least one handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

    }
}
