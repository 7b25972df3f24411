/*
 * Client for the server's Journey controller, registered with the Xamarin.Forms dependency service
 * so it can be resolved as IJourneyService. The fetch and update calls wrap their request in
 * KeepLiveWhen, typed with NetworkConnectivityException and given the caller's keepLiveCallback.
 * The availability and listing calls use the inherited HEAD and GET helpers directly. A fetched
 * journey header is checked, filled in locally with branches, a document name and formatted and
 * rebuilt stops, and then announced through MobileJourneySourced.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.WebServices.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.JourneyServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class JourneyServiceClient : RestServiceClient, IJourneyService
    {
        protected override string ControllerName { get { return "Journey"; } }

        /// <summary>
        /// Raised by GetMobileJourneyByJourneyNumber only for a journey with a positive JourneyID,
        /// after it has been prepared; the prepared header is the event argument.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
        public event EventHandler<MobileJourneyHeader> MobileJourneySourced;

        public async Task<Boolean> IsAvailable()
        {
            var result = await this.HeadAsync().ConfigureAwait(false);

            return result.Response;
        }

        public Task<Boolean> HeadStandaloneJourneyPlannerFunctionality()
        {
            // The HEAD request runs inside a thread-pool task, and its Response value is returned
            // unchanged.
            return Task.Run(async () => 
            {
                var result = await this.HeadAsync("StandaloneJourneyPlannerFunctionality").ConfigureAwait(false);

                return result.Response;
            });
        }

        public async Task<MobileJourneyHeader> GetMobileJourneyByJourneyNumber(String journeyNumber, Func<Task<MobileJourneyHeader>> keepLiveCallback, IEnumerable<Branch> branches, String externalDocumentsName = null)
        {
            var result = await KeepLiveWhen<NetworkConnectivityException, MobileJourneyHeader>( async () =>
            {
                // A null or empty number skips the request. The resulting null passes every check
                // below and is returned.
                if (String.IsNullOrEmpty(journeyNumber))
                {
                    return null;
                }

                return await GetAsync<MobileJourneyHeader>(journeyNumber).ConfigureAwait(false);

            }, keepLiveCallback ).ConfigureAwait(false);
            // A deleted journey is not returned. It is reported as an InvalidOperationException
            // whose inner exception names the journey number.
            if ( result != null && result.Deleted )
                throw new InvalidOperationException("Error", new Exception ("The specified journey " + journeyNumber + " does not exist or has been deleted"));

            // Only journeys with a positive ID are filled in and announced. A journey with ID 0 is
            // returned exactly as the server sent it.
            if (result != null && result.JourneyID > 0)
            {
                // A null branches argument leaves the AvailableBranches value that came from the
                // server.
                if (branches != null)
                    result.AvailableBranches = branches;

                // This is assigned even when null, which overwrites any name already on the
                // result.
                result.ExtermalDocumentName = externalDocumentsName;

                // Formatting runs before RebuildRawStops, so the rebuild starts from stops that
                // are already formatted.
                result.FormatJourneyStops();

                result.RebuildRawStops();

                // Handlers run synchronously before the method returns. After
                // ConfigureAwait(false), they run on whatever thread the request resumed on, which
                // need not be the UI thread.
                if (MobileJourneySourced != null)
                    MobileJourneySourced(this, result);

            }
            return result;
        }

        public async Task<MobileJourneyStop> UpdateMobileJourneyStopTimes(MobileJourneyStop mobileJourneyStop, Func<Task<MobileJourneyStop>> keepLiveCallback)
        {
            DateTime? arrivalTime = null;

            // For a completed arrival, the arrival time is left out of the PUT by nulling it on
            // the passed stop. It is put back only on the returned stop, so the passed stop keeps
            // the null afterward.
            if (mobileJourneyStop.Status == MobileJourneyStopStatus.ArrivedCompleted)
            {
                arrivalTime = mobileJourneyStop.ActualArrivalTime;
                mobileJourneyStop.ActualArrivalTime = null;
            }

            var result = await KeepLiveWhen<NetworkConnectivityException, MobileJourneyStop>( async() =>
            {
                var paths = new List<string>() { "Stops", "Times" };
                    return await PutAsync<MobileJourneyStop, MobileJourneyStop>(mobileJourneyStop, paths).ConfigureAwait(false);
            }, keepLiveCallback ).ConfigureAwait(false);

            if (result != null && arrivalTime != null)
                result.ActualArrivalTime = arrivalTime;

            return result;
        }

        public Task<IEnumerable<MobileJourneyStop>> UpdateStopsOrder(IEnumerable<MobileJourneyStop> stopsToUpdate, Func<Task<IEnumerable<MobileJourneyStop>>> keepLiveCallback)
        {
            // KeepLiveWhen's task is not awaited here but handed straight back, so any failure
            // surfaces when the caller awaits it.
            var result = KeepLiveWhen<NetworkConnectivityException, IEnumerable<MobileJourneyStop>>( async () =>
				{
                var paths = new List<string>() { "Stops", "Order" };
					
						return await PutAsync<IEnumerable<MobileJourneyStop>, IEnumerable<MobileJourneyStop>>(stopsToUpdate, paths).ConfigureAwait(false);
					
				}, keepLiveCallback );

            return result;
        }

        public async Task<IEnumerable<MobileJourneyHeader>> GetMobileJourneyByUserId(Int32 userID)
        {
            // The result's Response is returned directly, with no check on the returned list.
            var result = await GetAsync<IEnumerable<MobileJourneyHeader>>(new[] { "userID/", userID.ToString() }, false).ConfigureAwait(false);

            return result.Response;
        }

		public async Task<ScanTrackDocumentType> GetDocumentName()
		{
			var result = await GetAsync<ScanTrackDocumentType>(new [] {"DocumentName"},false).ConfigureAwait(false);

			return result.Response;
		}
    }
}
