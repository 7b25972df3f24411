namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Common.Objects;
    using Common.Interfaces;

    /// <summary>
    /// This interface defines all the methods and events to manage the Journey Planner from Mobile. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IJourneyService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// An event that triggers after a mobile journey header has been created.
        /// </summary>
        event EventHandler<MobileJourneyHeader> MobileJourneySourced;

        /// <summary>
        /// Utility method to check if the server is available.
        /// </summary>
        /// <returns>
        /// A boolean value that indicates whether the server was available or not.
        /// </returns>
        Task<bool> IsAvailable();

        /// <summary>
        /// Checks if standalone journey planner is available at the server.
        /// </summary>
        /// <returns>Whether or not is available.</returns>
        Task<bool> HeadStandaloneJourneyPlannerFunctionality();

        /// <summary>
        /// Returns a mobile journey filtered by the journey number.
        /// </summary>
        /// <param name="journeyNumber">Number of journey to find.</param>
        /// <param name="onFail">Action to do when exception happens.</param>
        /// <param name="branches">Collections of branches to use to get the journey.</param>
        /// <param name="externalDocumentsName">External document name to get to returns.</param>
        /// <returns>An object of type MobileJourneyHeader</returns>
        Task<MobileJourneyHeader> GetMobileJourneyByJourneyNumber(string journeyNumber, Func<Task<MobileJourneyHeader>> onFail, IEnumerable<Branch> branches = null, string externalDocumentsName = null);

        /// <summary>
        /// Returns updated mobile journey stop data.
        /// </summary>
        /// <param name="mobileJourneyLine">Journey to update.</param>
        /// <param name="onFail">Action to do when exception happens.</param>
        /// <returns>An object of type MobileJourneyStop with the stop records updated.</returns>
        Task<MobileJourneyStop> UpdateMobileJourneyStopTimes(MobileJourneyStop mobileJourneyLine, Func<Task<MobileJourneyStop>> onFail);

        /// <summary>
        /// Updates the stop order.
        /// </summary>
        /// <param name="stopsToUpdate">Collection of stops to update.</param>
        /// <param name="onFail">Action to do when exception happens.</param>
        /// <returns>A collection with the updated mobile wets stops.</returns>
        Task<IEnumerable<MobileJourneyStop>> UpdateStopsOrder(IEnumerable<MobileJourneyStop> stopsToUpdate, Func<Task<IEnumerable<MobileJourneyStop>>> onFail);

        /// <summary>
        /// Returns a mobile journeys filtered by the user id.
        /// </summary>
        /// <param name="userID">Id of the user in session.</param>
        /// <returns>A collection of MobileJourneyHeader</returns>
        Task<IEnumerable<MobileJourneyHeader>> GetMobileJourneyByUserId(int userID);

        /// <summary>
        /// Returns the document type name (string) that is configured from back office.
        /// returns either 'Returns' or 'CreditNotes'
        /// </summary>
        /// <returns>An object of type ScanTrackDocumentType.</returns>
        Task<ScanTrackDocumentType> GetDocumentName();
    }
}
