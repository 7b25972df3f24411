/*
 * Serves as the delivery handheld's application object. It keeps server-driven feature flags and
 * user preferences in the Xamarin.Forms Properties dictionary, builds the side menu, creates the
 * local tables and sends order status updates. InitializeAppSettings picks the REST or SOAP
 * settings service and loads barcode prefixes, document settings and permissions. Only after those
 * finish does it load branches and vocabulary, because both read IsJourneyServiceAvailable. The
 * stored flags then steer SetOrderStatus, GetSupportedScanTrackDocTypes and the derived
 * AllowJourneyAware and ShowTodaysJourneyPage values. The methods share two pieces of state: the
 * localDB service and the Properties dictionary, which other code reaches through the static
 * Instance property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Application;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Delivery.UI;
using Brironix.VelroDex.WebServices;
using Brironix.VelroDex.WebServices.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Brironix.VelroDex.Delivery.Objects;
using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;

namespace Brironix.VelroDex.Delivery
{
	/// <summary>
	/// Supplies this app's database name, codes, menus, local tables and settings loads on top of
	/// the shared base application class.
	/// </summary>
	public class DeliveryApp : VelroDexApplication
	{
	    /// <summary>
	    /// Reports the flag that ForceSoftInput sets; it starts false and lives only in memory,
	    /// unlike the settings below that go into Properties.
	    /// </summary>
	    protected override bool IsForceSoftInputEnabled
	    {
	        get { return isForceSoftInputEnabled;  }
	    }

        /// <summary>
        /// Always true for this app, whatever the connection state or stored settings.
        /// </summary>
        public override bool AllowReconnection
        {
            get { return true; }
        }

        public void ForceSoftInput(bool value)
        {
            isForceSoftInputEnabled = value;
        }
        
	    /// <summary>
	    /// Local database service resolved once in the constructor and used by the branch and
	    /// barcode-prefix loads; CreateDatabaseWithTables and the barcode inserts resolve their own
	    /// instance through DependencyService instead.
	    /// </summary>
	    private Common.ILocalBase localDB;
        
        public bool? JourneyExcludingUnpaidCashSales { get; set; }
        /// <summary>
        /// Caches the user's answer to the unpaid cash sale prompt in SetOrderStatus: null means
        /// not asked yet, so the prompt shows once and each later order reuses the answer until
        /// something sets it back to null.
        /// </summary>
        public bool? JourneyPromptOnUnpaidCashSales { get; set; }

        /// <summary>
        /// Starts as an empty list in the constructor and is replaced wholesale by each
        /// barcode-prefix load, whether or not the local table is rewritten.
        /// </summary>
        List<VelroDex.Common.Objects.ScanTrackDocumentType> scanTrackDocumentTypeList;
	    public List<VelroDex.Common.Objects.ScanTrackDocumentType> ScanTrackDocumentTypeList
	    {
	        get { return scanTrackDocumentTypeList; }
	    }
        /// <summary>
        /// Returned by DocumentType when nothing is stored, and written back by DeleteLocalInfo.
        /// </summary>
        protected const int DEFAULT_DOCUMENT_TYPE = 4;
        private bool isForceSoftInputEnabled = false;
        private const string LOCAL_DATABASE_NAME = "velrodexdelivery.db";
        private const string APPLICATION_CODE = "MDA";
        private const string APPLICATION_NAME = "VelroDex Delivery";
        private const string ORDERNUMBER = "ordernumber";
        private const string DOCUMENT_TYPE = "document_type";
        
        private const string SUCCESSFUL_SERVICE_FEEDBACK = "Ok";
        public const string PAYMENT_OUTSANDING_ERROR = "A cash sale cannot be marked delivered/collected if there is a payment outstanding.";
        /// <summary>
        /// Stored in Properties under the ordernumber key; reads give 0 until a value is set, and
        /// DeleteLocalInfo writes 0 back. The setter writes the entry and then starts
        /// SavePropertiesAsync so the value is kept across restarts.
        /// </summary>
        public int DocumentNumber
        {
	        get
	        {
	            if(!Properties.ContainsKey(ORDERNUMBER)) return 0;
	            
	            // Unboxing with (int) throws InvalidCastException if the stored value is not a
	            // boxed int.
	            return (int)Properties[ORDERNUMBER];
            }
	        set
	        {
	            Properties[ORDERNUMBER] = value;
	            SavePropertiesAsync();
	        }
        }
        public int DocumentType
        {
	        get
	        {
	            if(!Properties.ContainsKey(DOCUMENT_TYPE)) return DEFAULT_DOCUMENT_TYPE;
	            
	            return (int)Properties[DOCUMENT_TYPE];
	        }
	        set
	        {
	            Properties[DOCUMENT_TYPE] = value;
	            SavePropertiesAsync();
	        }
        }
        /// <summary>
        /// The flags below follow one pattern: a missing key reads as false or an empty string, a
        /// stored value is unboxed to the property's type, and the setter writes the key and starts
        /// a save. Most are filled from server results in GetDocumentConfigurations.
        /// </summary>
        public bool ScanTrackDocumentForPurcharseOrders
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForPurcharseOrders")) return false;
                return (bool)Properties["ScanTrackDocumentForPurcharseOrders"];
            }
            set
            {
                Properties["ScanTrackDocumentForPurcharseOrders"] = value;
                SavePropertiesAsync();
            }
        }
        public bool ScanTrackDocumentForTransfers
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForTransfers")) return false;
                return (bool)Properties["ScanTrackDocumentForTransfers"];
            }
            set
            {
                Properties["ScanTrackDocumentForTransfers"] = value;
                SavePropertiesAsync();
            }
        }
        public bool ScanTrackDocumentForWorkOrders
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForWorkOrders")) return false;
                return (bool)Properties["ScanTrackDocumentForWorkOrders"];
            }
            set
            {
                Properties["ScanTrackDocumentForWorkOrders"] = value;
                SavePropertiesAsync();
            }
        }

        /// <summary>
        /// Only written when the standalone journey planner is on, so with it off the previous
        /// value stays.
        /// </summary>
        public string ExternalDocumentName
        {
            get
            {
                return Properties.ContainsKey("ExternalDocumentName") ? (string)Properties["ExternalDocumentName"] : "";
            }
            set
            {
                Properties["ExternalDocumentName"] = value;
                SavePropertiesAsync();
            }
        }

        public bool ScanTrackDocumentForCustomerReturns
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForCustomerReturns")) return false;
                return (bool)Properties["ScanTrackDocumentForCustomerReturns"];
            }
            set
            {
                Properties["ScanTrackDocumentForCustomerReturns"] = value;
                SavePropertiesAsync();
            }
        }
        public bool ScanTrackDocumentForSupplierReturns
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForSupplierReturns")) return false;
                return (bool)Properties["ScanTrackDocumentForSupplierReturns"];
            }
            set
            {
                Properties["ScanTrackDocumentForSupplierReturns"] = value;
                SavePropertiesAsync();
            }
        }

        public bool ScanTrackDocumentForJourneys
        {
            get
            {
                if (!Properties.ContainsKey("ScanTrackDocumentForJourneys")) return false;
                return (bool)Properties["ScanTrackDocumentForJourneys"];
            }
            set
            {
                Properties["ScanTrackDocumentForJourneys"] = value;
                SavePropertiesAsync();
            }
        }

        public bool CreditUseCustomerCreditsForCustomerReturns
        {
            get
            {
                if (!Properties.ContainsKey("CreditUseCustomerCreditsForCustomerReturns")) return false;
                return (bool)Properties["CreditUseCustomerCreditsForCustomerReturns"];
            }
            set
            {
                Properties["CreditUseCustomerCreditsForCustomerReturns"] = value;
                SavePropertiesAsync();
            }
        }
        public string JourneyNaming
        {
            get
            {
                if (!Properties.ContainsKey("JourneyNaming")) return string.Empty;
                return (string)Properties["JourneyNaming"];
            }
            set
            {
                Properties["JourneyNaming"] = value;
                SavePropertiesAsync();
            }
        }

        public string CollectionNaming 
        {
            get
            {
                if (!Properties.ContainsKey("CollectionNaming")) return string.Empty;
                return (string)Properties["CollectionNaming"];
            }
            set
            {
                Properties["CollectionNaming"] = value;
                SavePropertiesAsync();
            }
        }

        public bool AllowDeliveryOfCashSalesNotFullyPaid
        {
            get
            {
                if (!Properties.ContainsKey("AllowDeliveryOfCashSalesNotFullyPaid")) return false;
                return (bool)Properties["AllowDeliveryOfCashSalesNotFullyPaid"];
            }
            set
            {
                Properties["AllowDeliveryOfCashSalesNotFullyPaid"] = value;
                SavePropertiesAsync();
            }
        }

        /// <summary>
        /// The enum is stored as its int value and unboxed straight back to the enum; a missing key
        /// reads as DisAllow, which makes SetOrderStatus return without sending anything.
        /// </summary>
        public HandheldAllowDeliveryChangeOrderStatus AllowDeliveryChangeOrderStatus
        {
            get
            {
                if (!Properties.ContainsKey("AllowDeliveryChangeOrderStatus")) 
                    return HandheldAllowDeliveryChangeOrderStatus.DisAllow;
                
                return (HandheldAllowDeliveryChangeOrderStatus)Properties["AllowDeliveryChangeOrderStatus"];
            }
            set
            {
                Properties["AllowDeliveryChangeOrderStatus"] = (int)value;
                SavePropertiesAsync();
            }
        }
        
        /// <summary>
        /// Still read by GetDocumentConfigurations: when the newer setting comes back as DisAllow
        /// and this flag is true, the newer one is raised to MarkOrderToDelivered.
        /// </summary>
        [Obsolete("This setting is being replaced by 'AllowDeliveryChangeOrderStatus'")]
        public bool AllowDeliveryMarkOrderToDelivered
        {
            get
            {
                if (!Properties.ContainsKey("AllowDeliveryMarkOrderToDelivered")) return false;
                return (bool)Properties["AllowDeliveryMarkOrderToDelivered"];
            }
            set
            {
                Properties["AllowDeliveryMarkOrderToDelivered"] = value;
                SavePropertiesAsync();
            }
        }
        public bool IsRestDocumentServicesAvailable
        {
            get
            {
                if (!Properties.ContainsKey("IsRestDocumentServicesAvailable")) return false;
                return (bool)Properties["IsRestDocumentServicesAvailable"];
            }
            set
            {
                Properties["IsRestDocumentServicesAvailable"] = value;
                SavePropertiesAsync();
            }
        }
        
        /// <summary>
        /// Unlike the flags above, this setter writes and saves only when the value differs from
        /// what the getter reports; setting false while the key is absent writes nothing, and the
        /// getter still returns false.
        /// </summary>
        public bool ClearTransactionNumAfterSend
        {
            get
            {
                if (!Properties.ContainsKey("ClearTransactionNumAfterSend")) return false;
                return (bool)Properties["ClearTransactionNumAfterSend"];
            }
            set
            {
                if (ClearTransactionNumAfterSend != value)
                {
                    Properties["ClearTransactionNumAfterSend"] = value;
                    SavePropertiesAsync();
                }
            }
        }
        
        public bool PromptForAdditionalPhotos
        {
            get
            {
                if (!Properties.ContainsKey("PromptForAdditionalPhotos")) return false;
                return (bool)Properties["PromptForAdditionalPhotos"];
            }
            set
            {
                if (PromptForAdditionalPhotos != value)
                {
                    Properties["PromptForAdditionalPhotos"] = value;
                    SavePropertiesAsync();
                }
            }
        }

        public bool PromptToConfirmCancel
        {
            get
            {
                if (!Properties.ContainsKey("PromptToConfirmCancel")) return false;
                return (bool)Properties["PromptToConfirmCancel"];
            }
            set
            {
                if (PromptToConfirmCancel != value)
                {
                    Properties["PromptToConfirmCancel"] = value;
                    SavePropertiesAsync();
                }
            }
        }

        /// <summary>
        /// Do not use, the purporse of this method is described
        /// here: Service Track 225608
        /// </summary>
        /// <param name="func"></param>
        [Obsolete("Do not use, the purporse of this method is described here: Service Track 225608")]
        internal void ExecuteIfClearTransactionIsAllowed(Action func)
        {
            // Runs func only when ClearTransactionNumAfterSend is true and func is not null;
            // otherwise the call does nothing.
            if (ClearTransactionNumAfterSend && func != null)
            {
                func();
            }
        }
        
        /// <summary>
        /// The setters from here to IsStandaloneJourneyPlannerFunctionality are private, so these
        /// values change only inside this class, from the server results in
        /// GetDocumentConfigurations and GetUserPermissions.
        /// </summary>
        public bool IsSigneeNameMandatory
        {
          get
          {
              if (!Properties.ContainsKey("IsSigneeNameMandatory")) return false;
              return (bool)Properties["IsSigneeNameMandatory"];
          }
          private set
          {
              Properties["IsSigneeNameMandatory"] = value;
              SavePropertiesAsync();
          }
        }

        /// <summary>
        /// Set in GetUserPermissions from the deliver-orders permission; when the service returns
        /// null the stored value is left unchanged.
        /// </summary>
        public bool AllowDeliveryStatusChanges
        {
            get
            {
                if (!Properties.ContainsKey("AllowDeliveryStatusChanges")) return false;
                return (bool)Properties["AllowDeliveryStatusChanges"];
            }
            private set
            {
                Properties["AllowDeliveryStatusChanges"] = value;
                SavePropertiesAsync();
            }
        }

        public bool IsJourneyServiceAvailable
        {
            get
            {
                if (!Properties.ContainsKey("IsJourneyServiceAvailable")) return false;
                return (bool)Properties["IsJourneyServiceAvailable"];
            }
            private set
            {
                Properties["IsJourneyServiceAvailable"] = value;
                SavePropertiesAsync();
            }
        }

        public bool EnableStandaloneJourneyPlannerFunctionality
        {
            get
            {
                if (!Properties.ContainsKey("EnableStandaloneJourneyPlannerFunctionality")) return false;
                return (bool)Properties["EnableStandaloneJourneyPlannerFunctionality"];
            }
            private set
            {
                Properties["EnableStandaloneJourneyPlannerFunctionality"] = value;
                SavePropertiesAsync();
            }
        }

        public bool PassAddressCoordinatesForInternetMapping
        {
            get
            {
                if (!Properties.ContainsKey("PassAddressCoordinatesForInternetMapping")) return false;
                return (bool)Properties["PassAddressCoordinatesForInternetMapping"];
            }
            private set
            {
                Properties["PassAddressCoordinatesForInternetMapping"] = value;
                SavePropertiesAsync();
            }
        }

        /// <summary>
        /// The effective value is the stored preference AND IsJourneyServiceAvailable, so a stored
        /// true still reads false while the journey service is unavailable.
        /// </summary>
        public bool AllowJourneyAware
        {
            get
            {
                var allowJourneyAware = (Properties.ContainsKey("AllowJourneyAware")) ? (bool)Properties["AllowJourneyAware"] : false;
                return allowJourneyAware && IsJourneyServiceAvailable;
            }
            set
            {
                Properties["AllowJourneyAware"] = value;
                SavePropertiesAsync();
            }
        }

        public bool ShowTodaysJourneyPage
        {
            get
            {
                // Needs three things at once: the stored flag,
                // IsStandaloneJourneyPlannerFunctionality and AllowJourneyAware, and the last of
                // these also requires the journey service. Example: GetDocumentConfigurations
                // stores true here, but with the standalone head check false the property still
                // reads false.
                var showTodaysJourneyPage = (Properties.ContainsKey("ShowTodaysJourneyPage")) ? (bool)Properties["ShowTodaysJourneyPage"] : false;
                return showTodaysJourneyPage && IsStandaloneJourneyPlannerFunctionality && AllowJourneyAware;
            }
            set
            {
                Properties["ShowTodaysJourneyPage"] = value;
                SavePropertiesAsync();
            }
        }

        /// <summary>
        /// Set from the head check in GetDocumentConfigurations, separately from
        /// EnableStandaloneJourneyPlannerFunctionality, which comes from the settings service.
        /// </summary>
        public bool IsStandaloneJourneyPlannerFunctionality
        {
            get
            {
                if (!Properties.ContainsKey("IsStandaloneJourneyPlannerFunctionality")) return false;
                
                return (bool)Properties["IsStandaloneJourneyPlannerFunctionality"];
            }
            private set
            {
                Properties["IsStandaloneJourneyPlannerFunctionality"] = value;

                SavePropertiesAsync();
            }
        }
        
        public override string LocalDatabaseName
        {
	        get { return LOCAL_DATABASE_NAME; }
        }

        public override string ApplicationName
        {
	        get { return APPLICATION_NAME; }
        }

        public override string ApplicationCode
        {
	        get { return APPLICATION_CODE; }
        }

        public override Type AppMainType
        {
	        get { return typeof (MainMenuPage); }
        }

        public override ISession GetSession()
        {
            return Session.Instance;
        }
        
        protected override MobileApplication MobileApplication { get { return MobileApplication.VelroDexDelivery; } }

        internal JourneyAwareBindingContext JourneyAwareContext { get; set; }

        /// <summary>
        /// Hides the base Instance and casts the current Xamarin.Forms application, so it throws
        /// InvalidCastException if another application type is current.
        /// </summary>
        public static new DeliveryApp Instance
	    {
            get { return (DeliveryApp) Xamarin.Forms.Application.Current; }
        }
        
        public bool IsTouchMode { get; set; }

        /// <summary>
        /// Only sets up the empty prefix list and the local database service; the settings are
        /// filled by InitializeAppSettings.
        /// </summary>
        public DeliveryApp()
        {
            scanTrackDocumentTypeList = new List<VelroDex.Common.Objects.ScanTrackDocumentType>();
            localDB = DependencyService.Get<Common.ILocalBase>();
        }

        public override List<MasterPageItem> SetOptionsMenu(MasterDetailMenuPage masterDetail)
        {
            var session = GetSession();

            // iOS wraps the detail in a NavigationPage, so its visible page is passed; Android
            // passes the detail page itself. In both cases the same page goes in as current page
            // and as logon screen, and any other platform throws.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    // Throws InvalidCastException when the detail is not a NavigationPage.
                    var navPage = ((NavigationPage) masterDetail.Detail);
                    var backingLogonPage = navPage.CurrentPage;
                    BuildVelroDexDeliveryCommonMenu(currentPage: navPage.CurrentPage, logonScreen: backingLogonPage);
                    break;
                case Device.Android:

                    BuildVelroDexDeliveryCommonMenu(currentPage: masterDetail.Detail, logonScreen: masterDetail.Detail);
                        
                    break;
                default:
                    throw new NotImplementedException("This is not implemented yet");
            }

            return OptionsMenuList;
        }
        
        private void BuildVelroDexDeliveryCommonMenu(Page currentPage, Page logonScreen)
        {
            // The main menu shows the full signed-in menu when the session is connected and the
            // reduced signed-out menu otherwise.
            if (currentPage is MainMenuPage)
            {
                OptionsMenuList = GetSession().IsConnected ? GetSignedInMenu() : GetSignedOutMenu();
            }
            else
            {
                if (logonScreen is LogonScreen)
                {
                    GetSession().Logoff(doLocalLogoff: false, navigateToLogonScreen: true);
                }

                // Both callers pass the same page for both arguments, so here the page is either
                // the logon screen, which gets the login menu after the sign-off above, or another
                // non-main page, which gets only the About menu.
                OptionsMenuList = logonScreen is LogonScreen ? LoginMenu() : AboutMenu();
            }
        }

        public override List<MasterPageItem> GetSignedInMenu()
        {
            // Six fixed entries in display order; icons are looked up by key in the application
            // resources, and a missing key throws when the menu is built.
            return new List<MasterPageItem>() 
            {
                new MasterPageItem {
                    Title = "Connection Setup",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-cog"].ToString(),
                    TargetType = typeof (ConnectionSetup)
                },
                new MasterPageItem {
                    Title = "Unsent Items",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-list-status"].ToString(),
                    TargetType = typeof (EditOrdersTabs)
                },
                new MasterPageItem {
                    Title = "Set Location",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-map-marker"].ToString(),
                    TargetType = typeof (SetLocationLayoutPage)
                },
				new MasterPageItem {
                    Title = "Preferences",
                    IconSource = Resources["mdi-cellphone-cog"].ToString(),
                    TargetType = typeof (Preferences)
                },
                new MasterPageItem {
                    Title = "About",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-information"].ToString(),
                    TargetType = typeof (AboutVelroDex)
                },
                new MasterPageItem {
                    Title = "Sign Out",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-logout"].ToString(),
                    TargetType = typeof (LogonScreen)
                }
            };
        }

        public override List<MasterPageItem> GetSignedOutMenu()
        {
            var menuOptions = new List<MasterPageItem>()
            {
                new MasterPageItem
                {
                    Title = "Connection Setup",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-cog"].ToString(),
                    TargetType = typeof(ConnectionSetup)
                }
            };

            // The application's working page, not the page passed to SetOptionsMenu, decides which
            // entries appear.
            var isCurrentFormLogon =
                Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().WorkingPage is LogonScreen;

            // Unsent Items and Set Location are left out while the logon screen is the working
            // page.
            if (!isCurrentFormLogon)
            {
                menuOptions.Add(new MasterPageItem
                {
                    Title = "Unsent Items",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-list-status"].ToString(),
                    TargetType = typeof(EditOrdersTabs)
                });
                menuOptions.Add(new MasterPageItem
                {
                    Title = "Set Location",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-map-marker"].ToString(),
                    TargetType = typeof(SetLocationLayoutPage)
                });
            }

            menuOptions.Add(new MasterPageItem
            {
                Title = "Preferences",
                IconSource = Resources["mdi-cellphone-cog"].ToString(),
                TargetType = typeof(Preferences)
            });

            menuOptions.Add(new MasterPageItem
            {
                Title = "About",
                IconSource = Xamarin.Forms.Application.Current.Resources["mdi-information"].ToString(),
                TargetType = typeof(AboutVelroDex)
            });
            
            
            // A null session counts as not connected. Example: on the logon screen the menu has
            // three entries; on another page while offline it has six, ending with Sign In; on
            // another page while connected it has five.
            var servicesAreNotAvailable = !(GetSession()?.IsConnected ?? false);

            if (servicesAreNotAvailable && !isCurrentFormLogon)
            {
                menuOptions.Add(new MasterPageItem
                {
                    Title = "Sign In",
                    IconSource = Xamarin.Forms.Application.Current.Resources["mdi-login"].ToString(),
                    TargetType = typeof (LogonScreen),
                    Online = true
                });
            }
            
            return menuOptions;
        }

        public override void CreateDatabaseWithTables()
        {
            // The freshly resolved service is pointed at this app's database file before any table
            // is ensured, so every table lands in that file.
            Common.ILocalBase local = DependencyService.Get<Common.ILocalBase>();

            local.LocalDatabaseName = LOCAL_DATABASE_NAME;

            local.EnsureTableExists<OrderStatus>();
            local.EnsureTableExists<ConfirmationImage>();
            local.EnsureTableExists<OrderLocation>();
            local.EnsureTableExists<MobileNote>();

            local.EnsureTableExists<Branch>();
            local.EnsureTableExists<BranchAddress>();
            local.EnsureTableExists<MobileJourneyHeader>();
            local.EnsureTableExists<MobileJourneyLine>();
            local.EnsureTableExists<MobileJourneyProduct>();
            local.EnsureTableExists<MobileJourneyStop>();
            local.EnsureTableExists<MobileJourneyStopTransaction>();
            local.EnsureTableExists<MobileJourneyNote>();
            
            local.EnsureTableExists<DeliveryImage>();
        }

        /// <summary>
        /// Picks the REST settings service if the server has its controller, and otherwise swaps in
        /// the SOAP service for the whole session. It then loads barcode prefixes, document
        /// settings and permissions in parallel and blocks until all of them finish.
        /// Branches and vocabulary load afterwards because they read IsJourneyServiceAvailable, which
        /// GetDocumentConfigurations sets.
        /// </summary>
        protected override void InitializeAppSettings(IVelroDexSettings settingsService, IUserService userService)
        {
            var deliveryApp = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>();
            var session = (Session)this.GetSession();
            // The REST settings service comes from the session, while the SOAP one is built
            // separately from the configured URL and timeout so it is ready as the fallback.
            var newServiceAvailable = session.GetService<IVelroDexSettingsRest>();
            var softServiceAvailable = WebServicesFactory.GetWebServicesInstance<IVelroDexSettingsSOAP>(deliveryApp.WebServiceUrl, deliveryApp.Wstimeout);

            // Blocks on the server check; its answer also picks the service passed to each loader
            // below.
            var newServicesIsAvailable = newServiceAvailable.ExistController().Result;

            // ReplaceService makes later GetService<IVelroDexSettings> calls return the SOAP
            // service, which is what SetOrderStatus tests for.
            if (!newServicesIsAvailable)
            {
                //We are calling an early connection, so we need to update the rest with the soft!!!!!
                session.ReplaceService(newServiceAvailable, softServiceAvailable);
            }


            // GetAllBranches also reads IsJourneyServiceAvailable, so it runs after
            // GetDocumentConfigurations has set it.
            Task.WhenAll(
                GetBarCodePrefixes(newServicesIsAvailable ? newServiceAvailable : softServiceAvailable),
                GetDocumentConfigurations(newServicesIsAvailable ? newServiceAvailable : softServiceAvailable),
                GetUserPermissions()
            ).Wait();
            GetAllBranches().Wait();

            // Runs last and is waited on, so when this method returns JourneyNaming and
            // CollectionNaming are already stored.
            GetVocabFromVelroDex(newServicesIsAvailable ? newServiceAvailable : softServiceAvailable).Wait();
        }

        /// <summary>
        /// Refreshes the local branch tables only when the journey service is available. Branch
        /// rows and addresses are wiped and reloaded only if the server returned a list. A
        /// journey already stored locally then gets any branches it refers to that are not yet
        /// known.
        /// </summary>
        private Task GetAllBranches()
        {
            return Task.Run(async () =>
            {
                if (Instance.IsJourneyServiceAvailable)
                {
                    var branchSvc = WebServicesFactory.GetWebServicesInstance<IBranchService>(Instance.WebServiceUrl, Instance.Wstimeout);
                    var branches = await branchSvc.GetBranches();

                    // The TableExists checks keep each DELETE from running against a database that
                    // lacks the table.
                    if (localDB.TableExists<Branch>(LocalDatabaseName, "Branch") && branches != null)
                    {
                        string deleteStatement = "DELETE FROM Branch";
                        localDB.ExecuteSQL(LOCAL_DATABASE_NAME, deleteStatement);
                    }

                    if(localDB.TableExists<BranchAddress>(LocalDatabaseName, "BranchAddress") && branches != null)
                    {
                        string deleteStatement = "DELETE FROM BranchAddress";
                        localDB.ExecuteSQL(LOCAL_DATABASE_NAME, deleteStatement);
                    }

                    // If the server returned null, the stored branches are kept as they are.
                    if (branches != null)
                    {
                        AddBranches(branches);
                    }

                    

                    // The stored journey is checked even when the branch fetch returned null, so
                    // its missing branches can still be filled in.
                    var data = new VelroDexDeliveryLocalDB();
                    var journeyHeader = await data.GetJourney();
                    if (journeyHeader != null)
                    {
                        await GetMissingBranches(journeyHeader);
                    }
                }
            });
        }

        /// <summary>
        /// Inserts only branches whose BranchID is not yet stored, plus one address row per
        /// inserted branch. currentBranches is a snapshot taken before the inserts, so the lazy
        /// newBranches query yields the same set when it is enumerated again for the addresses.
        /// After GetAllBranches has cleared the tables every incoming branch is new; from
        /// GetMissingBranches the filter skips ones already saved.
        /// </summary>
        private void AddBranches(IEnumerable<Branch> branches)
        {
            var data = new VelroDexDeliveryLocalDB();
            var currentBranches = data.GetBranches().Result;

            var newBranches = branches.Where(b => !currentBranches.Any(c => c.BranchID == b.BranchID));
            var batchOfAddress = newBranches.Select(s => ToBranchAddress(s.BranchAddress, s.BranchID));

            localDB.InsertAll<Branch>(LocalDatabaseName, newBranches);
            localDB.InsertAll<BranchAddress>(LocalDatabaseName, batchOfAddress);
        }


        /// <summary>
        /// Fetches from the server each branch that a branch-type journey line points to but the
        /// header does not yet list, stores them locally and adds them to the header. Example:
        /// header branches {2} and lines to 3, 3, 7 and 2 give one fetch each for 3 and 7.
        /// </summary>
        internal async Task GetMissingBranches(MobileJourneyHeader journeyHeader)
        {
            var branches = journeyHeader.AvailableBranches;
            // Grouping by ToBranchID and taking the first line of each group means each missing
            // branch is fetched once, however many lines target it.
            var linesWithNewBranchID = journeyHeader.JourneyDetails
                .Where(d => d.GetDocumentType(journeyHeader.JourneyDropProducts) == Common.Objects.Enumerations.DocumentTypes.Branch &&
                    !branches.Any(b => b.BranchID == d.ToBranchID)
                )
                .GroupBy(d => d.ToBranchID)
                .Select(d => d.First())
                .ToList();

            IBranchService branchSvc = WebServicesFactory.GetWebServicesInstance<IBranchService>(Instance.WebServiceUrl, Instance.Wstimeout);
            var missingBranches = new List<Branch>();
            foreach (var line in linesWithNewBranchID)
            {
                // Fetches run one after another; a null ToBranchID becomes 0 before it is sent as
                // a string.
                missingBranches.Add(await branchSvc.GetBranch(line.ToBranchID.GetValueOrDefault().ToString()));
            }

            if(missingBranches.Any()) 
            {
                AddBranches(missingBranches);
                // The fetched branches come first in the new list, followed by the ones the header
                // already had; with nothing missing, the header and its stops are left untouched.
                missingBranches.AddRange(branches);
                branches = missingBranches;
                journeyHeader.AvailableBranches = branches;
                journeyHeader.FormatJourneyStops();
            }
        }

        /// <summary>
        /// Copies an Address into a BranchAddress by a JSON round trip, so properties match by name
        /// and those BranchAddress lacks are dropped; BranchID is then set from the owning branch.
        /// </summary>
        private static BranchAddress ToBranchAddress(Address address, int branchID)
        {
            var jsonBranchAddress = JsonConvert.SerializeObject(address);
            var branchAddress = JsonConvert.DeserializeObject<BranchAddress>(jsonBranchAddress);
            branchAddress.BranchID = branchID;
            return branchAddress;
        }

        protected override Task CreateMobileCustomizationsFromWebTrack(VelroDexMobileCustomConditions mobileCustom)
        {
            // Registers a condition for the mobile notes compatibility entry whose check asks the
            // user service, blocking on the result, whether the session's user may add notes; the
            // base method then handles the collection.
            mobileCustom.Add(new VelroDexMobileCustomCondition(
                WebTrackCompatibilityVersions.MobileNotes,
                (session) =>
                {
                    return session.GetService<IUserService>().CanUserAddNotes(session.UserID).Result;
                }));

            return base.CreateMobileCustomizationsFromWebTrack(mobileCustom);
        }

        private Task GetDocumentConfigurations(IVelroDexSettings settingsService)
        {
            // Both services are resolved on the calling thread before the work moves to the thread
            // pool.
            var documentService = GetSession().GetService<IDocumentService>();
            var journeyService = GetSession().GetService<IJourneyService>();

            return Task.Run(async () =>
            {
                // All fourteen requests start together and Task.WhenAll returns results in array
                // order, so each index read below must match its position here; adding a setting
                // means changing both lists.
                var getDocConfigs = new[]
                {
                    settingsService.GetScanTrackDocumentForPurcharseOrders(),
                    settingsService.GetScanTrackDocumentForTransfers(),
                    settingsService.GetScanTrackDocumentForWorkOrders(),
                    settingsService.GetScanTrackDocumentForCustomerReturns(),
                    settingsService.GetScanTrackDocumentForSupplierReturns(),
                    settingsService.GetCreditUseCustomerCreditsForCustomerReturns(),
                    settingsService.GetAllowDeliveryMarkOrderToDelivered(),
                    documentService.IsThisServiceAvailable(),
                    settingsService.GetEnforceCaptureOfSigneeName(),
                    settingsService.GetScanTrackDocumentForJourneys(),
                    settingsService.GetAllowDeliveryOfCashSalesNotFullyPaid(),
                    journeyService.IsAvailable(),
                    settingsService.GetEnableStandaloneJourneyPlannerFunctionality(),
                    settingsService.GetPassAddressCoordinatesForInternetMapping()
                };

                // ElementAtOrDefault gives false for any index past the end of the results.
                var results = await Task.WhenAll(getDocConfigs);

                ScanTrackDocumentForPurcharseOrders = results.ElementAtOrDefault(0);
                ScanTrackDocumentForTransfers = results.ElementAtOrDefault(1);
                ScanTrackDocumentForWorkOrders = results.ElementAtOrDefault(2);
                ScanTrackDocumentForCustomerReturns = results.ElementAtOrDefault(3);
                ScanTrackDocumentForSupplierReturns = results.ElementAtOrDefault(4);
                CreditUseCustomerCreditsForCustomerReturns = results.ElementAtOrDefault(5);
                AllowDeliveryMarkOrderToDelivered = results.ElementAtOrDefault(6);
                IsRestDocumentServicesAvailable = results.ElementAtOrDefault(7);
                IsSigneeNameMandatory = results.ElementAtOrDefault(8);
                ScanTrackDocumentForJourneys = results.ElementAtOrDefault(9);
                AllowDeliveryOfCashSalesNotFullyPaid = results.ElementAtOrDefault(10);
                IsJourneyServiceAvailable = results.ElementAtOrDefault(11);
                EnableStandaloneJourneyPlannerFunctionality = results.ElementAtOrDefault(12);
                PassAddressCoordinatesForInternetMapping = results.ElementAtOrDefault(13);

                // Asked after the batch; it sets IsStandaloneJourneyPlannerFunctionality, which
                // ShowTodaysJourneyPage reads, so storing true there enables the page only when
                // the other conditions also hold.
                bool headConfigIsSet = await journeyService.HeadStandaloneJourneyPlannerFunctionality();
                    
                IsStandaloneJourneyPlannerFunctionality = headConfigIsSet;
                ShowTodaysJourneyPage = true;

                if (IsStandaloneJourneyPlannerFunctionality)
                {
                    // Only asked when standalone mode is on; otherwise ExternalDocumentName keeps
                    // its earlier value.
                    var documentType = await journeyService.GetDocumentName();
                    ExternalDocumentName = documentType.Name;
                }

                var allowDeliveryChangeOrderStatus = await settingsService.GetAllowDeliveryChangeOrderStatus();
                AllowDeliveryChangeOrderStatus = allowDeliveryChangeOrderStatus;
                // Keeps the older flag working: for example, DisAllow from the server plus true
                // from the obsolete setting ends as MarkOrderToDelivered; any other server value
                // is kept as it is.
                if (AllowDeliveryChangeOrderStatus == HandheldAllowDeliveryChangeOrderStatus.DisAllow
                    && AllowDeliveryMarkOrderToDelivered)
                {
                    AllowDeliveryChangeOrderStatus = HandheldAllowDeliveryChangeOrderStatus.MarkOrderToDelivered;
                }
            });
        }

        private Task GetUserPermissions()
        {
            // Service and user id are read before the work moves off the calling thread.
            var userService = GetSession().GetService<IUserService>();
            var userId = GetSession().UserID;

            return Task.Run(async () =>
            {
                var result = await userService.GetUserPermission(userId, Permission.DL6DeliverOrders);

                if (result != null)
                {
                    // Only a PerYes of Yes grants status changes; any other level stores false.
                    AllowDeliveryStatusChanges = result.PerYes == PermissionLevel.Yes;
                }
            });
        }

        private Task GetVocabFromVelroDex(IVelroDexSettings settingsService)
        {
            return Task.Run(async () =>
            {
                // With the journey service unavailable nothing is fetched and both names keep
                // their stored values; an empty JourneyNaming also keeps the journey type out of
                // GetSupportedScanTrackDocTypes.
                if (Instance.IsJourneyServiceAvailable)
                {
                    var headCollectionNaming =  await settingsService.HeadCollectionNaming();

                    // The collection name is fetched only when the head check says it is set;
                    // otherwise the literal "Collection" is used. Results come back in array
                    // order: journey name first, collection name second.
                    var doStuff = new[] {
                        settingsService.GetJourneyNaming(),
                        headCollectionNaming ? 
                            settingsService.GetCollectionNaming() :
                            Task.Run(() => { return "Collection"; }),
                    };

                    var results = await Task.WhenAll(doStuff);

                    JourneyNaming = results.ElementAtOrDefault(0);
                    CollectionNaming = results.ElementAtOrDefault(1);

                }
            });
        }

        /// <summary>
        /// Unlike the private overload, this one always drops and recreates the local table and
        /// uses whichever settings service the session currently holds, which is the SOAP one after
        /// InitializeAppSettings swapped it in. The task always yields true.
        /// </summary>
        [Obsolete("DEPRECATED!, this method is a workaround for VelroDex Delivery.iOS, see comment in app.InvokePageAfterSignIn(this) on logon screen.cs")]
	    public Task<bool> GetBarCodePrefixes()
	    {
	        return Task.Run(async () =>
	        {
	            if (localDB.TableExists<VelroDex.Common.Objects.ScanTrackDocumentType>(LOCAL_DATABASE_NAME, "ScanTrackDocumentType"))
	            {
	                // Dropping instead of deleting rows means CreateTable rebuilds the table from
	                // the type's current shape.
	                string deleteStatement = "DROP TABLE ScanTrackDocumentType";
	                localDB.ExecuteSQL(LOCAL_DATABASE_NAME, deleteStatement);
	            }

	            localDB.CreateTable<VelroDex.Common.Objects.ScanTrackDocumentType>(LOCAL_DATABASE_NAME);

	            var settingsService = GetSession().GetService<IVelroDexSettings>();
	            var scanTrackDocumentTypeList = await settingsService.GetScanTrackDocumentTypes();

	            this.scanTrackDocumentTypeList = scanTrackDocumentTypeList;

	            DependencyService.Get<Common.ILocalBase>()
	                .InsertAll(LOCAL_DATABASE_NAME, scanTrackDocumentTypeList);

	            return true;
	        });
	    }

        private Task GetBarCodePrefixes(IVelroDexSettings settingsService)
	    {
	        return Task.Run(async () =>
	        {
	            var session = GetSession();
                // Only a connected session rebuilds and refills the local table; offline, the list
                // is still fetched and kept in memory.
                if (session.IsConnected)
                {
                    if (localDB.TableExists<VelroDex.Common.Objects.ScanTrackDocumentType>(LOCAL_DATABASE_NAME, "ScanTrackDocumentType"))
                    {
                        string deleteStatement = "DROP TABLE ScanTrackDocumentType";
                        localDB.ExecuteSQL(LOCAL_DATABASE_NAME, deleteStatement);
                    }

                    localDB.CreateTable<VelroDex.Common.Objects.ScanTrackDocumentType>(LOCAL_DATABASE_NAME);
                }
                
                var scanTrackDocumentTypeList = await settingsService.GetScanTrackDocumentTypes();

	            // The field is replaced even when offline, so ScanTrackDocumentTypeList reflects
	            // the latest fetch.
	            this.scanTrackDocumentTypeList = scanTrackDocumentTypeList;
                if (session.IsConnected)
                {
                    DependencyService.Get<Common.ILocalBase>()
                        .InsertAll(LOCAL_DATABASE_NAME, scanTrackDocumentTypeList);
                }
	            
	        });
	    }

		public Task<bool> LoadRemoteConfigurationSettings()
		{
		    return Task.Run(async () =>
		    {
		        var session = GetSession();

		        var orderConfirmationServiceService = session.GetService<IOrderConfirmation>();

		        string result = await orderConfirmationServiceService.LoadRemoteConfigurationSettings(APPLICATION_CODE, session.AuthenticationToken, session.UserID);

		        // A null result also passes this check and is stored; only an empty string leaves
		        // the earlier setting in place. When stored, one value goes into both
		        // RemoteConfigurationSetting and the Properties entry, and the task always yields
		        // true.
		        if (result != "")
		        {
                    Properties["REMOTE_CONFIGURATION_SETTING"] = this.RemoteConfigurationSetting = result;
		            
                }

		        return true;
		    });
	    }
		/// <summary>
		/// Returns the server's feedback when a status is sent. It returns "Ok" without sending
		/// when status changes are disallowed, messageOnOmmit when the user declines an unpaid cash
		/// sale, and PAYMENT_OUTSANDING_ERROR when unpaid cash sales may not be delivered.
		/// </summary>
		internal Task<string> SetOrderStatus(OrderStatus orderStatus, string messageOnOmmit = SUCCESSFUL_SERVICE_FEEDBACK, bool ignoreAsking = false, string salesOrderFullyPaidMsg = null)
	    {
	        return Task.Run(async () =>
	        {
	            var setStatusfeedback = "";
	            var session = GetSession();
	            var documentService = session.GetService<IDocumentService>();

	            // The payment checks run only when the session's settings service is not the SOAP
	            // fallback, that is, when InitializeAppSettings found the REST controller.
	            if (session.GetService<IVelroDexSettings>() is IVelroDexSettingsSOAP == false)
	            {
                    // The unpaid check is requested before the DisAllow test, so it is made even
                    // when that test then returns.
                    bool isNotFullyPaidCashSale = await documentService.IsNotFullyPaidCashSale(orderStatus.OrderNumber);

                    if (AllowDeliveryChangeOrderStatus == HandheldAllowDeliveryChangeOrderStatus.DisAllow)
                    {
                        return SUCCESSFUL_SERVICE_FEEDBACK;
                    }


                    if (isNotFullyPaidCashSale)
                    {
                        if (AllowDeliveryOfCashSalesNotFullyPaid)
                        {
                            // Only the UpdateSalesOrderStatus mode asks the user, and ignoreAsking
                            // skips the question; in other modes an allowed unpaid sale falls
                            // through and is sent.
                            if (AllowDeliveryChangeOrderStatus == HandheldAllowDeliveryChangeOrderStatus.UpdateSalesOrderStatus
                                && !ignoreAsking)
                            {
                                // The alert must run on the main thread; this code already runs on
                                // a pool thread inside Task.Run, so blocking on the completion
                                // source's Result does not keep the alert from showing.
                                var tcs = new TaskCompletionSource<bool>();

                                Task<bool> goAheadJSON = tcs.Task;

                                Device.BeginInvokeOnMainThread(async () =>
                                {

                                    var markCashSaleNotFullyPaidDelivery = false;

                                    try
                                    {
                                        // Example: on the first unpaid order the user answers No,
                                        // so false is cached; each later unpaid order returns
                                        // messageOnOmmit without a prompt until the cached answer
                                        // is reset to null.
                                        if (JourneyPromptOnUnpaidCashSales == null)
                                        {

                                            string message = $"Sales order {orderStatus.OrderNumber} is a cash sale that is not fully paid. Do you want to mark it as delivered?";
                                            JourneyPromptOnUnpaidCashSales = await Alert.DisplayAlertPrompt(APPLICATION_NAME, message, "Yes", "No");
                                        }

                                        markCashSaleNotFullyPaidDelivery = JourneyPromptOnUnpaidCashSales.GetValueOrDefault();

                                    }
                                    catch (Exception e)
                                    {
                                        // If the prompt throws, the task takes that exception, the
                                        // later TrySetResult has no effect, and reading Result
                                        // below rethrows it wrapped in an AggregateException.
                                        tcs.SetException(e);
                                    }

                                    tcs.TrySetResult(markCashSaleNotFullyPaidDelivery);
                                });
                                if (!goAheadJSON.Result)
                                {
                                    return messageOnOmmit;
                                }
                            }
                            else if (AllowDeliveryChangeOrderStatus == HandheldAllowDeliveryChangeOrderStatus.AllowDeliveryOfCashSalesNotFullyPaid)
                            {
                                // In this mode, with AllowDeliveryOfCashSalesNotFullyPaid set, an
                                // unpaid cash sale falls through and its status is set.
                            }
                        }
                        else
                        {
                            // Unpaid cash sales are refused outright when their delivery is not
                            // allowed, whatever the mode.
                            return PAYMENT_OUTSANDING_ERROR;
                        }
                    }
	            }

	            var orderConfirmationService = session.GetService<IOrderConfirmation>();
	            
                // Servers that pass this check get a detail object carrying the user id; otherwise
                // the older SetOrderStatus call is made and blocked on.
                if(await WebServicesFactory.IsSetStatusServerAvailable(orderConfirmationService, orderStatus.OrderNumber))
	            {
	                // The standalone enable setting, not the head check, decides whether the
	                // status is flagged as an external document.
	                orderStatus.IsExternalDocument = this.EnableStandaloneJourneyPlannerFunctionality;
	                setStatusfeedback = await WebServicesFactory.SetStatusAsync(orderConfirmationService, new MobileOrderStatusDetail(orderStatus, session.UserID));
	            }
	            else
	            {
	                
	                setStatusfeedback = orderConfirmationService.SetOrderStatus(session.UserID, ApplicationCode, session.AuthenticationToken, orderStatus,true).Result;
	            }
	            return setStatusfeedback;
	        });
	    }

        public override WebTrackVersion GetRequiredWebTrackVersion()
        {
            return new WebTrackVersion("5.0.71");
        }

        protected override Task<VelroDexContentPage> GetPageAfterSignIn()
        {
            return GetPage<MainMenuPage>();
        }

        protected override Task<VelroDexContentPage> GetPageAfterBranch()
        {
            throw new InvalidOperationException("DeliveryApp is not expected to invoke SelectBranchScreen, so how did we end up inside GetPageAfterBranch()?");
        }

        public override void DeleteLocalInfo()
        {
            // Order matters: local delivery data is wiped, the document number and type are reset
            // to 0 and DEFAULT_DOCUMENT_TYPE, the base cleanup runs, and only then are the
            // session's local services set up again.
            var localDb = new VelroDexDeliveryLocalDB();

            localDb.DeleteAllDeliveriesLocalData();

            DocumentNumber = 0;
            DocumentType = DEFAULT_DOCUMENT_TYPE;

            base.DeleteLocalInfo();

            GetSession().InitializeLocalServices();
        }

        /// <summary>
        /// Sales orders and delivery schedules are always supported; each other type is added only
        /// when its flag allows it. Example: customer returns on but customer credits also on
        /// leaves CustomerReturn out; journeys need both their flag and a non-empty JourneyNaming.
        /// </summary>
        internal IEnumerable<VelroDex.Common.Objects.Enumerations.DocumentType> GetSupportedScanTrackDocTypes()
	    {
	        var supportedScanTrackDocTypes = new List<VelroDex.Common.Objects.Enumerations.DocumentType>()
	        {
	            VelroDex.Common.Objects.Enumerations.DocumentType.SalesOrder,
                VelroDex.Common.Objects.Enumerations.DocumentType.DeliverySchedule
	        };

	        // Handling customizations
	        if (ScanTrackDocumentForCustomerReturns 
                && !CreditUseCustomerCreditsForCustomerReturns
                )
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.CustomerReturn);
            }
	        if (ScanTrackDocumentForJourneys
                && !String.IsNullOrEmpty(JourneyNaming)
                )
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.Journey);
            }

	        if (ScanTrackDocumentForPurcharseOrders)
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.POrder);
            }

	        if (ScanTrackDocumentForTransfers)
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.Transfer);
            }
            
	        if (ScanTrackDocumentForWorkOrders)
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.WorkOrder);
            }

	        if (ScanTrackDocumentForSupplierReturns)
            {
                supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.SupplierReturn);
            }
	        
	        // Follows the enable setting from the settings service, not
	        // IsStandaloneJourneyPlannerFunctionality, which comes from the head check.
	        if (EnableStandaloneJourneyPlannerFunctionality)
	        {
	            supportedScanTrackDocTypes.Add(VelroDex.Common.Objects.Enumerations.DocumentType.NamedExternalDocument);
	        }

            return supportedScanTrackDocTypes;
	    }
	}
}
