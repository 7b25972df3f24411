/*
 * Defines read access to server-side settings, each fetched by its own asynchronous parameterless
 * call, so none is scoped by user or branch in the signature. Results are booleans, strings, ints,
 * enumerations or a list of scan track document types. Two members, HeadCollectionNaming and
 * HeadReceivedWarning, are named as HEAD probes and return only a boolean. The interface extends
 * IConfirmationDataManager and IServiceBase, so every implementation must also satisfy those
 * contracts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IVelroDexSettings : IConfirmationDataManager, IServiceBase
    {
        Task<bool> GetAdjustmentsEnabled();        
        Task<string> GetStockAdjustmentReasonCode();
        Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes();        
        /// <summary>
        /// Returns an enumeration value rather than a flag, so callers must handle each of its
        /// members.
        /// </summary>
        Task<CountBehaviorWhenIdentifierMissing> GetCountBehaviorWhenIdentifierMissing();
        Task<int> GetQuickInputStyleSetting();
        Task<string> GetPerNamingSetting();
        Task<bool> GetAllowPickingOrdersWaitingForStock();
        Task<bool> GetScanTrackDocumentForPurcharseOrders();
        Task<bool> GetScanTrackDocumentForTransfers();
        Task<bool> GetScanTrackDocumentForWorkOrders();
        Task<bool> GetScanTrackDocumentForCustomerReturns();
        Task<bool> GetScanTrackDocumentForSupplierReturns();
        Task<bool> GetCreditUseCustomerCreditsForCustomerReturns();
        Task<bool> GetAllowDeliveryMarkOrderToDelivered();
        Task<HandheldAllowDeliveryChangeOrderStatus> GetAllowDeliveryChangeOrderStatus();
        Task<bool> GetEnforceCaptureOfSigneeName();
        Task<string> GetJourneyNaming();
        Task<bool> GetScanTrackDocumentForJourneys();
        Task<bool> GetRequireProductDetailsWhenCountingTaggedPacks();
        Task<bool> GetAllowDeliveryOfCashSalesNotFullyPaid();
        Task<int> GetStandardSQLQueryTimeout();
        Task<int> GetLongRunningProcedureTimeout();
        Task<bool> GetRoundToNearestTallyLength();
        Task<bool> GetShowCutToLengthInstructionsWithoutTheCutFrom();
        Task<bool> GetEnablePermissionsByProductTab();
        Task<bool> GetAllowDuplicateBarcodes();
        Task<string> GetCollectionNaming();
        Task<bool> GetEnableStandaloneJourneyPlannerFunctionality();
        /// <summary>
        /// A boolean probe paired by name with GetCollectionNaming.
        /// </summary>
        Task<bool> HeadCollectionNaming();
        Task<bool> GetPassAddressCoordinatesForInternetMapping();
        Task<int> GetCustomerAddressMapGridSettings();
        Task<bool> GetAllowAdjustmentQuantityDuringReceiptStockTransfer();
        /// <summary>
        /// A boolean probe grouped with the two threshold getters that follow, which return strings
        /// rather than numbers.
        /// </summary>
        Task<bool> HeadReceivedWarning();
        Task<string> GetQtyOverReceivedWarningThreshold();
        Task<string> GetQtyUnderReceivedWarningThreshold();
        Task<bool> GetRequiresDeliveryNumberDetails();
        Task<bool> GetRequiresHaulierDetails();
    }
}
