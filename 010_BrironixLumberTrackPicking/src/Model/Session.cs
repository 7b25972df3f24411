/*
 * Holds the picking app's single session, a lazily created instance guarded by a lock. It supplies
 * relative sign-in and sign-out paths to SessionBase and turns the user's server defaults into
 * typed settings. SetSessionValues starts the load when connected. GetDefaultSettingValues then
 * reads the defaults from a new UserDefaultsViewModel and, when there are any, assigns them to
 * Defaults, whose setter derives the picking summary, default location, barcode delimiter and
 * splitting, product type and error-stop values. When the session is not connected, or loading
 * throws, CleanProperties resets the string settings to fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.Abstract;
using Brironix.LumberTrack.Common.Interfaces;
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model.JSON.UserDefault;
using Brironix.LumberTrack.Picking.ViewModel;

namespace Brironix.LumberTrack.Picking.Model
{
    public class Session : SessionBase
    {
        #region Constants

        /// <summary>
        /// These are paths relative to the server base, returned as they stand by the Resolve
        /// overrides below.
        /// </summary>
        private const string AUTHORIZE_SPRING_URL = "static/auth/j_spring_security_check";
        private const string DISCONNECT_SPRING_URL = "static/auth/j_spring_security_logout";

        #endregion

        #region Fields

        /// <summary>
        /// The field is volatile so that a thread reading it outside the lock sees a fully built
        /// instance. The double null check means at most one Session is ever created.
        /// </summary>
        private static volatile SessionBase instance;
        private static object memoryLock = new object();
        private List<Default> defaults;

        #endregion

        public List<Default> Defaults
        {
            get { return defaults; }
            set
            {
                // This is a reference comparison: assigning the same list object again skips all
                // derivation, even if its contents changed.
                if (defaults != value)
                {
                    defaults = value;

                    // Each lookup takes the first entry whose key matches exactly and copies it,
                    // so duplicate keys are ignored after the first. A missing key yields null.
                    // For example, entries [PickingSummary = "", DefLoc = "A1"] give
                    // IsPickingSummary "NO" and DefaultLocation "A1".
                    Default userDefault = defaults.Where(def => def.@default == "PickingSummary")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    // A missing or empty value falls back to "NO", which keeps IsPickingSummary
                    // non-null for callers comparing strings.
                    IsPickingSummary = userDefault?.value;
                    if (string.IsNullOrEmpty(IsPickingSummary))
                    {
                        IsPickingSummary = "NO";
                    }

                    userDefault = defaults.Where(def => def.@default == "DefLoc")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    DefaultLocation = userDefault?.value;
                    if (string.IsNullOrEmpty(DefaultLocation))
                    {
                        DefaultLocation = string.Empty;
                    }

                    userDefault = defaults.Where(def => def.@default == "BarcodeDelimiter")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    BarcodeDelimiter = userDefault?.value;
                    if (string.IsNullOrEmpty(BarcodeDelimiter))
                    {
                        BarcodeDelimiter = string.Empty;
                    }

                    userDefault = defaults.Where(def => def.@default == "BarcodeSplitting")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    // This is true only for the exact, case-sensitive value "YES"; "yes", an empty
                    // value or a missing key all give false.
                    IsBarcodeSplitting = userDefault?.value == "YES";

                    userDefault = defaults.Where(def => def.@default == "DefProType")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    ProductType = userDefault?.value;
                    if (string.IsNullOrEmpty(ProductType))
                    {
                        ProductType = string.Empty;
                    }

                    userDefault = defaults.Where(def => def.@default == "ErrorStop")
                        .Select(def => new Default {@default = def.@default, value = def.value})
                        .FirstOrDefault();
                    ErrorStop = userDefault?.value == "YES";
                }
            }
        }

        #region Properties

        public JSON.ShipmentOrder SelectedShipment { get; set; }
        public JSON.ShipmentOrder SelectedOrder { get; set; }
        public string SelectedCarrier { get; set; }
        public string IsPickingSummary { get; private set; }
        public string ProductType { get; private set; }
        public string DefaultLocation { get; private set; }
        public string BarcodeDelimiter { get; private set; }
        public bool IsBarcodeSplitting { get; private set; }
        /// <summary>
        /// The app's saved settings (Application.Properties) as one JSON object.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject SavedInfo => Newtonsoft.Json.Linq.JObject.FromObject(Xamarin.Forms.Application.Current.Properties);

        public static ISession Instance
        {
            get
            {
                // The first check avoids taking the lock on every read once the instance exists;
                // the second, inside the lock, stops two racing threads from each creating one.
                if (instance == null)
                {
                    lock (memoryLock)
                    {
                        if (instance == null)
                        {
                            instance = new Session();
                        }
                    }
                }
                return instance as ISession;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain a Session.
        /// </summary>
        private Session()
        {

        }

        #endregion

        #region SessionBase Overrides

        public override string ResolveAuthorizationUrl()
        {
            return AUTHORIZE_SPRING_URL;
        }

        public override string ResolveDisconnectUrl()
        {
            return DISCONNECT_SPRING_URL;
        }

        public override void SetSessionValues()
        {
            // The try/catch makes any failure while loading defaults leave fallback values in
            // place instead of propagating out of SetSessionValues.
            if (IsConnected)
            {
                try
                {
                    GetDefaultSettingValues();
                }
                catch (Exception)
                {
                    CleanProperties();
                }
            }
            else
            {
                CleanProperties();
            }
        }

        public void CleanProperties()
        {
            // Only the four string settings are reset. IsBarcodeSplitting, ErrorStop and the
            // defaults list keep their previous values.
            IsPickingSummary = "NO";
            DefaultLocation = string.Empty;
            BarcodeDelimiter = string.Empty;
            ProductType = string.Empty;
        }

        /// <summary>
        /// Calls user default service for login user
        /// </summary>
        public void GetDefaultSettingValues()
        {
            UserDefaultsViewModel viewModel = new UserDefaultsViewModel();
            // Assignment happens only when at least one default exists. A null or empty result
            // leaves the previous Defaults and every derived setting unchanged.
            if (viewModel.RootDefaults?.UserDefaults?.Defaults?.Count > 0)
            {
                this.Defaults = viewModel.RootDefaults.UserDefaults.Defaults;
            }
        }

        #endregion
    }
}
