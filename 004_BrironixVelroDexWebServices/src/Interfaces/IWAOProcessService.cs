namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;

    /// <summary>
    /// Interface used to have an agnostic way to call the methods available to WAO service.
    /// </summary>
    public interface IWAOProcessService : IWAOService, IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Event called when logging into a WAO Service is complete.
        /// </summary>
        event EventHandler<bool> LoginProcessed;

        /// <summary>
        /// Test the connection with WAO Service.
        /// </summary>
        /// <returns>Whether the connection is success or not.</returns>
        bool TestConnection();

        /// <summary>
        /// Asynschronous method that starts the login process.
        /// </summary>
        /// <returns>A boolean indicating the result of the operation.</returns>
        Task<bool> LoginProcessAsync();

        /// <summary>
        /// Method that starts the login process.
        /// </summary>
        /// <returns>Whether the process is success or not.</returns>
        bool LoginProcess();
    }
}
