/*
 * Provides settings to the app through IVelroDexSettingsSOAP, but only the scan-track document
 * type list comes from the settings web service. That call runs on a thread-pool task and locks
 * the proxy. It then installs an authentication header built from the client id, the token and a
 * user id parsed from text, maps each returned proxy item to the common ScanTrackDocumentType and
 * hands the list back through a shared field. The parameterless overload takes those credentials
 * from the current application session. Every other setting either returns a fixed value without
 * any remote call or throws NotImplementedException.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Brironix.VelroDex.WebServices.Android.Services.VelroDexSettingsServiceClient))]
namespace Brironix.VelroDex.WebServices.Android.Services
{
    /// <summary>
    /// Deriving from Java.Lang.Object makes each instance a Java-peered object under
    /// Xamarin.Android.
    /// </summary>
    public class VelroDexSettingsServiceClient : Java.Lang.Object, IVelroDexSettingsSOAP
    {
        /// <summary>
        /// Written and read back while the proxy is locked, so each call returns the list it
        /// built.
        /// </summary>
        private List<ScanTrackDocumentType> scanTrackDocumentTypeList = null;

        /// <summary>
        /// One generated proxy serves every call, so its authentication header is replaced on each
        /// request while the proxy is locked.
        /// </summary>
        private VelroDexSettingsService.VelroDexSettingsService service;

        public string DataSource
        {
            set
            {
                // A base of "base" gives "base/VelroDexSettingsService.asmx".
                service.Url = string.Format("{0}/{1}", value, "VelroDexSettingsService.asmx");
            }
        }

        public int Timeout
        {
            set
            {
                // Multiplied by 1000 before it reaches the proxy, so 60 becomes 60000.
                service.Timeout = value * 1000;
            }
        }

        public VelroDexSettingsServiceClient()
        {
            service = new VelroDexSettingsService.VelroDexSettingsService();
        }

        private delegate T RemoteMethodBody<T>();

        /// <summary>
        /// The user id arrives as text and is parsed inside the lock; a non-numeric or out-of-range
        /// value throws before f runs, so no request is sent and the caller's task faults.
        /// </summary>
        private T ApplyMethod<T>(string clientID, string token, string userID, RemoteMethodBody<T> f)
        {
            lock (service)
            {
                service.AuthenticationHeaderValue = new VelroDexSettingsService.AuthenticationHeader();
                service.AuthenticationHeaderValue.ClientId = clientID;
                service.AuthenticationHeaderValue.Token = new VelroDexSettingsService.AuthenticationToken();
                service.AuthenticationHeaderValue.Token.Value = token;
                service.AuthenticationHeaderValue.UserId = Int32.Parse(userID);

                return f();
            }
        }

        public Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes(string userID, string clientID, string token)
        {
            // Unlike the other service clients, this method runs no disconnection check before
            // taking the lock.
            return Task.Run(() =>
            {
                var task = new System.Action(() =>
                {

                    // OfType keeps only items of the proxy's ScanTrackDocumentType and drops
                    // nulls; a null Value makes OfType throw ArgumentNullException.
                    var resultList = service.GetScanTrackDocumentTypes().Value.OfType<VelroDexSettingsService.ScanTrackDocumentType>();

                    // Each field is copied one-to-one into the common type, and ToList
                    // materializes the list while the lock is still held, so the field read at the
                    // end is this call's list.
                    scanTrackDocumentTypeList = resultList.Select(x => new ScanTrackDocumentType
                    {
                        BarcodePrefix = x.BarcodePrefix,
                        DefaultDocument = x.DefaultDocument,
                        ExtApprovalAction = x.ExtApprovalAction,
                        ObjectType = x.ObjectType,
                        ExtLinkTypeID = x.ExtLinkTypeID,
                        HasBarcode = x.HasBarcode,
                        Name = x.Name,
                        Prompt1 = x.Prompt1,
                        Prompt2 = x.Prompt2,
                        ScanTrackDocTypeID = x.ScanTrackDocTypeID,
                        SubFolder = x.SubFolder
                    }).ToList();

                });
                return ApplyMethod<List<ScanTrackDocumentType>>(clientID, token, userID, () =>
                {
                    task();
                    return scanTrackDocumentTypeList;
                });
            });
        }

        public Task<bool> GetAdjustmentsEnabled()
        {
            // This member and the other NotImplementedException members throw when called, before
            // any Task is returned, so a caller sees the exception at the call itself rather than
            // when awaiting.
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<string> GetStockAdjustmentReasonCode()
        {
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes()
        {
            // The cast throws InvalidCastException if the running application does not implement
            // IApplication.
            var app = (IApplication)Xamarin.Forms.Application.Current;
            var session = app.GetSession();
            // The session's numeric user id is turned into text here and parsed back to an int in
            // ApplyMethod.
            return GetScanTrackDocumentTypes(session.UserID.ToString(), app.ApplicationCode, session.AuthenticationToken);
        }

        public Task<CountBehaviorWhenIdentifierMissing> GetCountBehaviorWhenIdentifierMissing()
        {
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<int> GetQuickInputStyleSetting()
        {
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<string> GetPerNamingSetting()
        {
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<bool> GetAllowPickingOrdersWaitingForStock()
        {
            throw new NotImplementedException("Use IVelroDexSettingsRest Instead");
        }

        public Task<bool> GetScanTrackDocumentForPurcharseOrders()
        {
            // This member and the following Task.Run members return fixed values without
            // contacting the server; the lambda only moves the constant onto a thread-pool task.
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetScanTrackDocumentForTransfers()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetScanTrackDocumentForWorkOrders()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetScanTrackDocumentForCustomerReturns()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetScanTrackDocumentForSupplierReturns()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetCreditUseCustomerCreditsForCustomerReturns()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetAllowDeliveryMarkOrderToDelivered()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetEnforceCaptureOfSigneeName()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<string> GetJourneyNaming()
        {
            return Task.Run(() =>
            {
                return String.Empty;
            });
        }

        public Task<bool> GetScanTrackDocumentForJourneys()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<bool> GetRequireProductDetailsWhenCountingTaggedPacks()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<HandheldAllowDeliveryChangeOrderStatus> GetAllowDeliveryChangeOrderStatus()
        {
            return Task.Run(() =>
            {
                return HandheldAllowDeliveryChangeOrderStatus.NeverAllow;
            });
        }

        public Task<bool> GetAllowDeliveryOfCashSalesNotFullyPaid()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<int> GetStandardSQLQueryTimeout()
        {
            return Task.Run(() =>
            {
                // 300 here and 600 below are fixed constants; nothing in this class reads them
                // from the server.
                return 300;
            });
        }

        public Task<int> GetLongRunningProcedureTimeout()
        {
            return Task.Run(() =>
            {
                return 600;
            });
        }

        public Task<bool> GetShowCutToLengthInstructionsWithoutTheCutFrom()
        {
            throw new NotImplementedException();
        }

        public Task<bool> GetRoundToNearestTallyLength()
        {
            throw new NotImplementedException();
        }

        public Task<bool> GetEnablePermissionsByProductTab()
        {
            throw new NotImplementedException();
        }

        public async Task<string> GetCollectionNaming()
        {
            // Task.Yield makes the method hand back an incomplete task first, and the constant is
            // produced when the continuation runs.
            await Task.Yield();
            return string.Empty;
        }

        public Task<bool> HeadCollectionNaming()
        {
            throw new NotImplementedException();
        }

        public Task<bool> GetAllowDuplicateBarcodes()
        {
            throw new NotImplementedException();
        }

        public async Task<bool> GetEnableStandaloneJourneyPlannerFunctionality()
        {
            await Task.Yield();
            return false;
        }

        public async Task<bool> GetPassAddressCoordinatesForInternetMapping()
        {
            await Task.Yield();
            return false;
        }

        public async Task<int> GetCustomerAddressMapGridSettings()
        {
            await Task.Yield();
            // Returns a fixed 1, unlike the false and empty-string defaults around it.
            return 1;
        }

        public Task<bool> GetAllowAdjustmentQuantityDuringReceiptStockTransfer()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }
        public Task<bool> HeadReceivedWarning()
        {
            return Task.Run(() =>
            {
                return false;
            });
        }

        public Task<string> GetQtyOverReceivedWarningThreshold()
        {
            throw new NotImplementedException();
        }

        public Task<string> GetQtyUnderReceivedWarningThreshold()
        {
            throw new NotImplementedException();
        }

        public Task<bool> GetRequiresDeliveryNumberDetails()
        {

            return Task.Run(() =>
            {
                // These last two members return true, while the other fixed boolean settings
                // return false.
                return true;
            });
        }

        public Task<bool> GetRequiresHaulierDetails()
        {

            return Task.Run(() =>
            {
                return true;
            });
        }
    }
}
