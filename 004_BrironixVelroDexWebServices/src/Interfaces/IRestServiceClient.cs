namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// This interface defines methods to manage a rest service client. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IRestServiceClient : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <typeparam name="TResponse">The type of the response.</typeparam>
        /// <param name="queryString">The query string.</param>
        /// <param name="useLongRunningProcedureTimeout">Authentication: If a timeout variation is needed because this service uses a long running procedure, value must be true.</param>
        /// <returns>The response.</returns>
        Task<ServiceResponse<TResponse>> GetAsync<TResponse>(Dictionary<string, object> queryString, bool useLongRunningProcedureTimeout = false, bool suppressInformation = true);

        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <typeparam name="TResponse">The type of the t response.</typeparam>
        /// <typeparam name="TRequest">The type of the t request.</typeparam>
        /// <param name="request">The request.</param>
        /// <param name="queryString">The query string.</param>
        /// <returns>An object of ServiceResponse with all the values.</returns>
        Task<ServiceResponse<TResponse>> PostAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class;

        /// <summary>
        /// Puts the asynchronous.
        /// </summary>
        /// <typeparam name="TResponse">The type of the t response.</typeparam>
        /// <typeparam name="TRequest">The type of the t request.</typeparam>
        /// <param name="request">The request.</param>
        /// <param name="queryString">The query string.</param>
        /// <returns>An object of ServiceResponse with all the values.</returns>
        Task<ServiceResponse<TResponse>> PutAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class;

        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="queryString">The query string.</param>
        /// <returns>The response.</returns>
        Task<ServiceResponse<bool>> DeleteAsync(string queryString);
    }
}
