/*
 * Reads individual system options for the handheld client from the server, one option per public
 * method, and is registered with the Xamarin.Forms DependencyService. Each getter takes a key from
 * the private constants and passes it to the inherited GetAsync, either as the "id" entry of a
 * parameter dictionary or as a plain string. It then returns the Value of the KeyValuePair that
 * comes back. Some yes/no options arrive as bool, while the scan-track options arrive as strings
 * that IsIntValidSystemOptionValue turns into bool. A few methods issue HeadAsync instead and
 * return its Response flag.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.VelroDexSettingsServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class VelroDexSettingsServiceClient : RestServiceClient, IVelroDexSettingsRest
    {
        /// <summary>
        /// These are the option keys sent to the server. The string value, not the constant's
        /// identifier, selects the option, so editing a value changes which option a getter reads.
        /// </summary>
        private const string LONG_RUNNING_PROCEDURES_TIMEOUT = "LongRunningProceduresTimeout";
        private const string STANDARD_SQL_QUERY_TIMEOUT = "StandardSQLQueryTimeout";
        private const string ADJUSTMENTS_ENABLED = "AdjustmentsEnabled";
        private const string STOCK_ADJUSTMENT_REASON_CODE = "StockAdjustmentReasonCode";
        private const string SCAN_TRACK_DOC_TYPES = "ScanTrackDocTypes";
        private const string COUNT_BEHAVIOR_WHEN_IDENTIFIER_MISSING = "CountBehaviorWhenIdentifierMissing";
        private const string REQUIRE_PRODUCT_DETAILS_WHEN_COUNTING_TAGGED_PACKS = "RequireProductDetailsWhenCountingTaggedPacks";
        private const string QUICK_INPUT_STYLE = "QuickInputStyle";
        private const string ALLOW_QUANTITY_ADJUSTMENT_STOCK_TRANSFER = "HandheldAllowAdjustmentQuantityDuringReceiptStockTransfer";
        private const string NAMING = "Naming";
        private const string PER_NAMING = "PerNaming";
        private const string ALLOW_PICKING_ORDERS_WAITING_FOR_STATUS = "HandheldAllowPickingOrdersWaitingForStock";
        /// <summary>
        /// The five keys from here to SUPPLIER_RETURNS, plus SCAN_TRACK_DOC_FOR_JOURNEY, hold
        /// string values that their getters reduce to bool through IsIntValidSystemOptionValue.
        /// </summary>
        private const string SCAN_TRACK_DOC_FOR_PURCHASE_ORDERS = "HandheldScanTrackDocumentForPurchaseOrders";
        private const string SCAN_TRACK_DOC_FOR_TRANSFERS = "HandheldScanTrackDocumentForTransfers";
        private const string SCAN_TRACK_DOC_FOR_WORK_ORDERS = "HandheldScanTrackDocumentForWorkOrders";
        private const string SCAN_TRACK_DOC_FOR_CUSTOMER_RETURNS = "HandheldScanTrackDocumentForCustomerReturns";
        private const string SCAN_TRACK_DOC_FOR_SUPPLIER_RETURNS = "HandheldScanTrackDocumentForSupplierReturns";
        private const string CREDIT_USE_CUSTOMER_CREDITS_FOR_CUSTOMER_RETURNS = "HandheldCreditUseCustomerCreditsForCustomerReturns";
        private const string SCAN_TRACK_DOC_FOR_JOURNEY = "HandheldScanTrackDocumentForJourneys";

        private const string ALLOW_DELIVERY_MARK_ORDER_TO_DELIVERED = "HandheldAllowMarkOrderToDelivered";
        private const string ENFORCE_CAPTURE_OF_SIGNEE_NAME = "HandheldEnforceCaptureOfSigneeName";
        private const string ALLOW_DELIVERY_CHANGE_ORDER_STATUS = "HandheldAllowDeliveryChangeOrderStatus";
        private const string ALLOW_DELIVERY_OF_CASH_SALES_NOT_FULLY_PAID = "AllowDeliveryOfCashSalesNotFullyPaid";
        private const string PASS_ADDRESS_COORDINATES_FOR_INTERNET_MAPPING = "PassAddressCoordinatesForInternetMapping";
        private const string CUSTOMER_ADDRESS_MAP_GRID_SETTINGS = "CustomerAddressMapGridSettings";
        private const string ENABLE_PERMISSIONS_BY_PRODUCT_TAB = "HandheldEnablePermissionsByProductTab";
        
        private const string ALLOW_DUPLICATE_BARCODES = "HandheldAllowDuplicateBarcodes";
        private const string ROUND_TO_NEAREST_TALLY_LENGTH = "HandheldRoundToNearestTallyLength";
        private const string SHOW_CUT_TO_LENGHT_INSTRUCTIONS_WITH_OUT_THE_CUT_FROM = "HandheldShowCutToLengthInstructionsWithoutTheCutFrom";
        private const string ENABLE_STANDALONE_JOURNEY_PLANNER_FUNCTIONALITY = "HandheldEnableStandaloneJourneyPlannerFunctionality";


        
        private const string QTY_OVER_WARNING = "QtyOverReceivedWarningThreshold";
        private const string QTY_UNDER_WARNING = "QtyUnderReceivedWarningThreshold";

        //Manual Goods Receipt
        private const string REQUIRE_DELIVERY_NUMBER_DETAILS = "RequiresDeliveryNumberDetails";
        private const string REQUIRE_HAULIER_DETAILS = "RequiresHaulierDetails";

        public VelroDexSettingsServiceClient() { }

        protected override string ControllerName { get { return "VelroDexSettings"; } }

        /// <summary>
        /// Response is a KeyValuePair, which is a struct, so reading Value never fails on null. An
        /// unfilled pair gives 0 here, false for bool options and null for string ones.
        /// </summary>
        public async Task<int> GetQuickInputStyleSetting()
        {
            var parameters = new Dictionary<string, object>();
            // ToString on a string constant returns the same string, so the "id" value is exactly
            // the key.
            parameters.Add("id", QUICK_INPUT_STYLE.ToString());
            var res = await GetAsync<KeyValuePair<string, int>>(parameters);

            return res.Response.Value;
        }

        /// <summary>
        /// Unlike the other getters, this request carries two parameters: the NAMING key as "id"
        /// and PER_NAMING as "subProperty".
        /// </summary>
        public async Task<string> GetPerNamingSetting()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", NAMING.ToString());
            parameters.Add("subProperty", PER_NAMING.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetAdjustmentsEnabled()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ADJUSTMENTS_ENABLED.ToString());
            // A false here may mean the option is off or that the pair came back unfilled; the
            // return value cannot tell the two cases apart.
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<string> GetStockAdjustmentReasonCode()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", STOCK_ADJUSTMENT_REASON_CODE.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// The request runs inside Task.Run, so it starts on a thread-pool thread rather than in
        /// the caller's context.
        /// </summary>
        public Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes()
        {
            return Task.Run(async () => 
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("id", SCAN_TRACK_DOC_TYPES.ToString());
                var response = await GetAsync<KeyValuePair<string, List<ScanTrackDocumentType>>>(parameters);

                // Value is null when the pair is unfilled, so callers must allow for a null list.
                return response.Response.Value;
            });
        }

        /// <summary>
        /// The key is passed as a plain string rather than in a parameter dictionary. The int is
        /// cast to the enum without a range check, so a value such as 9 comes through as
        /// (CountBehaviorWhenIdentifierMissing)9 even if the enum defines no such member.
        /// </summary>
        public async Task<CountBehaviorWhenIdentifierMissing> GetCountBehaviorWhenIdentifierMissing()
        {
            var response = await GetAsync<KeyValuePair<string, int>>(COUNT_BEHAVIOR_WHEN_IDENTIFIER_MISSING);

            return (CountBehaviorWhenIdentifierMissing)response.Response.Value;
        }

        public async Task<bool> GetRequireProductDetailsWhenCountingTaggedPacks()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", REQUIRE_PRODUCT_DETAILS_WHEN_COUNTING_TAGGED_PACKS.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetAllowPickingOrdersWaitingForStock()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ALLOW_PICKING_ORDERS_WAITING_FOR_STATUS.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// All three arguments are ignored and the call is forwarded to the parameterless overload.
        /// The Obsolete attribute makes the compiler warn every caller of this overload.
        /// </summary>
        [Obsolete("Use GetScanTrackDocumentTypes() instead")]
        public Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes(string userID, string clientID, string token)
        {
            return GetScanTrackDocumentTypes();
        }

        /// <summary>
        /// Turns a string option into a flag: only text that parses as an int greater than zero
        /// gives true. For example, "3" gives true, while "0" and "-2" give false. "abc", "" and
        /// null fail to parse, become -1 and give false. " 4 " parses, because the default integer
        /// style allows surrounding whitespace, and gives true.
        /// </summary>
        private bool IsIntValidSystemOptionValue(string value)
        {
            int intValue;
            // A failed parse is mapped to -1 explicitly, so it always falls below the
            // greater-than-zero test.
            intValue = int.TryParse(value, out intValue) ? intValue : -1;

            // options can only have positive integer values assigned to them
            return intValue > 0;
        }

        /// <summary>
        /// The option is read as a string and passed through IsIntValidSystemOptionValue, so it
        /// returns true for "1" and false for "0" or an empty value. The next four getters and
        /// GetScanTrackDocumentForJourneys follow the same pattern.
        /// </summary>
        public async Task<bool> GetScanTrackDocumentForPurcharseOrders()
        {

            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_PURCHASE_ORDERS.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }

        public async Task<bool> GetScanTrackDocumentForTransfers()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_TRANSFERS.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }

        public async Task<bool> GetScanTrackDocumentForWorkOrders()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_WORK_ORDERS.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }

        public async Task<bool> GetScanTrackDocumentForCustomerReturns()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_CUSTOMER_RETURNS.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }

        public async Task<bool> GetScanTrackDocumentForSupplierReturns()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_SUPPLIER_RETURNS.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }
      
        public async Task<bool> GetScanTrackDocumentForJourneys()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SCAN_TRACK_DOC_FOR_JOURNEY.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return IsIntValidSystemOptionValue(response.Response.Value);
        }

        /// <summary>
        /// Unlike the scan-track getters above, this option arrives as a bool and is returned
        /// directly.
        /// </summary>
        public async Task<bool> GetCreditUseCustomerCreditsForCustomerReturns()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", CREDIT_USE_CUSTOMER_CREDITS_FOR_CUSTOMER_RETURNS.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetAllowDeliveryMarkOrderToDelivered()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ALLOW_DELIVERY_MARK_ORDER_TO_DELIVERED.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// This uses the same unchecked int-to-enum cast as GetCountBehaviorWhenIdentifierMissing,
        /// with the key sent as a plain string.
        /// </summary>
        public async Task<HandheldAllowDeliveryChangeOrderStatus> GetAllowDeliveryChangeOrderStatus()
        {
            var response = await GetAsync<KeyValuePair<string, int>>(ALLOW_DELIVERY_CHANGE_ORDER_STATUS);

            return (HandheldAllowDeliveryChangeOrderStatus)response.Response.Value;
        }

        public async Task<bool> GetEnforceCaptureOfSigneeName()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ENFORCE_CAPTURE_OF_SIGNEE_NAME);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// Sends a HEAD with an empty path and returns the response's own Response flag.
        /// CanGetReadAccessBranches in the branch client works differently: it judges by the status
        /// code.
        /// </summary>
        public Task<bool> ExistController()
        {
            return Task.Run(async () =>
            {
                var response = await HeadAsync(string.Empty);
                
                return response.Response;
            });
        }

        /// <summary>
        /// Returns the server's JourneyNaming value, falling back to "Journey". A value of "Route"
        /// is returned as is, while null, "" or "   " all become "Journey".
        /// </summary>
        public async Task<string> GetJourneyNaming()
        {
            // The null-conditional on Value keeps a missing string as null, so the checks below
            // see null instead of throwing.
            var result = (await GetAsync<KeyValuePair<string, string>>("JourneyNaming")).Response.Value?.ToString();

            if (string.IsNullOrEmpty(result?.ToString()))
            {
                result = "Journey";
            }

            // IsNullOrWhiteSpace also catches values made only of spaces or tabs, so a blank name
            // is never returned.
            if (string.IsNullOrWhiteSpace(result?.ToString()))
            {
                result = "Journey";
            }

            return result;
        }

        public async Task<bool> GetAllowDeliveryOfCashSalesNotFullyPaid()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ALLOW_DELIVERY_OF_CASH_SALES_NOT_FULLY_PAID);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// The timeout is read as an int and returned unchanged, and an unfilled pair gives 0. Like
        /// GetLongRunningProcedureTimeout, the request runs through Task.Run.
        /// </summary>
        public Task<int> GetStandardSQLQueryTimeout()
        {
            return Task.Run(async () =>
           {
               var parameters = new Dictionary<string, object>();
               parameters.Add("id", STANDARD_SQL_QUERY_TIMEOUT);
               var response = await GetAsync<KeyValuePair<string, int>>(parameters);

               return response.Response.Value;
           });
        }

        public Task<int> GetLongRunningProcedureTimeout()
        {
            return Task.Run(async () =>
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("id", LONG_RUNNING_PROCEDURES_TIMEOUT);
                var response = await GetAsync<KeyValuePair<string, int>>(parameters);

                return response.Response.Value;
            });
        }
        
        /// <summary>
        /// The four getters from here follow the bool pattern of GetAdjustmentsEnabled, each
        /// sending only its key as "id".
        /// </summary>
        public async Task<bool> GetEnablePermissionsByProductTab()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ENABLE_PERMISSIONS_BY_PRODUCT_TAB);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetAllowDuplicateBarcodes()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ALLOW_DUPLICATE_BARCODES);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetRoundToNearestTallyLength()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ROUND_TO_NEAREST_TALLY_LENGTH);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetShowCutToLengthInstructionsWithoutTheCutFrom()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", SHOW_CUT_TO_LENGHT_INSTRUCTIONS_WITH_OUT_THE_CUT_FROM);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetEnableStandaloneJourneyPlannerFunctionality()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ENABLE_STANDALONE_JOURNEY_PLANNER_FUNCTIONALITY);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }
        
        /// <summary>
        /// There is no fallback here, unlike GetJourneyNaming: a missing value returns null, and an
        /// empty string is returned as empty.
        /// </summary>
        public Task<string> GetCollectionNaming()
        {
            return Task.Run(async () => {

                var response = await GetAsync<KeyValuePair<string, string>>("CollectionNaming");
                
                return response.Response.Value?.ToString();
            });
        }

        /// <summary>
        /// Sends a HEAD on the same CollectionNaming path and returns the response's Response flag,
        /// leaving the caller to decide whether to call GetCollectionNaming.
        /// </summary>
        public Task<bool> HeadCollectionNaming()
        {
            return Task.Run(async () =>
            {
                var response = await HeadAsync("CollectionNaming");

                return response.Response;
            });
        }

        /// <summary>
        /// The key is passed as a plain string, and the int comes back unchanged with no range
        /// check.
        /// </summary>
        public async Task<int> GetCustomerAddressMapGridSettings()
        {
            var response = await GetAsync<KeyValuePair<string, int>>(CUSTOMER_ADDRESS_MAP_GRID_SETTINGS);

            return response.Response.Value;
        }

        public async Task<bool> GetPassAddressCoordinatesForInternetMapping()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", PASS_ADDRESS_COORDINATES_FOR_INTERNET_MAPPING);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetAllowAdjustmentQuantityDuringReceiptStockTransfer()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", ALLOW_QUANTITY_ADJUSTMENT_STOCK_TRANSFER);
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// Returns the Response flag of a HEAD on the StockReceipts/Warning/ path. The threshold
        /// getters below fetch their values by "id" and do not depend on this call.
        /// </summary>
        public Task<bool> HeadReceivedWarning()
        {
            return Task.Run(async () =>
            {
                var response = await HeadAsync("StockReceipts/Warning/");

                return response.Response;
            });
        }
        /// <summary>
        /// Both thresholds are returned as raw strings, so parsing them, and handling null when the
        /// pair is unfilled, is left to the caller.
        /// </summary>
        public async Task<string> GetQtyOverReceivedWarningThreshold()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", QTY_OVER_WARNING.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return response.Response.Value;
        }

        public async Task<string> GetQtyUnderReceivedWarningThreshold()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", QTY_UNDER_WARNING.ToString());
            var response = await GetAsync<KeyValuePair<string, string>>(parameters);

            return response.Response.Value;
        }

        /// <summary>
        /// This and the next getter read manual goods receipt flags as bool, like the other plain
        /// yes/no options.
        /// </summary>
        public async Task<bool> GetRequiresDeliveryNumberDetails()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", REQUIRE_DELIVERY_NUMBER_DETAILS.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }

        public async Task<bool> GetRequiresHaulierDetails()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("id", REQUIRE_HAULIER_DETAILS.ToString());
            var response = await GetAsync<KeyValuePair<string, bool>>(parameters);

            return response.Response.Value;
        }
    }
}
