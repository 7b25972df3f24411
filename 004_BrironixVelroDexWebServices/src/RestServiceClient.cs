/*
 * Wraps each HTTP verb for one controller as overloads that build a URL suffix and pass it to the
 * inherited InvokeService, always through HandleConnectionError, which runs the blocking call on
 * the thread pool. Dictionary arguments become an already-encoded "?k=v&k2=v2" suffix and string
 * sequences become "a/b" path segments, so those overloads pass shouldEncode false; plain string
 * overloads encode the whole suffix by default. OptionsThenPostAsync and HeadThenGetAsync first
 * send a bool probe and go on to the real call only when it answers true. KeepLiveWhen sits above
 * all of these: it inspects a finished response and switches to a fallback callback on a timeout,
 * a non-OK status or a chosen exception type.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Newtonsoft.Json;
using Xamarin.Forms;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using System.Linq;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// This class is responsible for all client service wrappers
    /// Clients should not need much work since request/response wrapping
    /// happens in RestServiceProtocol
    /// </summary>
    public abstract class RestServiceClient : RestServiceProtocol, IRestServiceClient
    {
        /// <summary>
        /// Make an options call
        /// </summary>
        /// <typeparam name="TRequest">The expected type of the body</typeparam>
        /// <param name="request">the typed object</param>
        /// <param name="queryString">The lookup values within queryString</param>
        public Task<ServiceResponse<bool>> OptionsAsync<TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class
        {
            // The dictionary is turned into an encoded "?key=value" suffix here, so encoding is
            // turned off to avoid escaping the "?" and "&" a second time.
            return OptionsAsync<TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<bool>> OptionsAsync<TRequest>(TRequest request, IEnumerable<string> queryString) where TRequest : class
        {
            // The sequence becomes "a/b" with each segment encoded on its own; encoding the joined
            // text again would turn the "/" into "%2F".
            return OptionsAsync<TRequest>(request, AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<bool>> OptionsAsync<TRequest>(TRequest request, string queryString = null, bool shouldEncode = true) where TRequest : class
        {
            // With shouldEncode true the whole suffix is encoded as one value, so "x/y" is sent as
            // "x%2Fy". A null suffix stays null and the base protocol then targets the controller
            // root.
            return HandleConnectionError(() => InvokeService<bool, TRequest>(request, "OPTIONS", shouldEncode ? WebUtility.UrlEncode(queryString) : queryString));
        }

        public Task<ServiceResponse<TResponse>> OptionsThenPostAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class
        {
            return this.OptionsThenPostAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> OptionsThenPostAsync<TResponse, TRequest>(TRequest request, IEnumerable<string> queryString) where TRequest : class
        {
            return this.OptionsThenPostAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public async Task<ServiceResponse<TResponse>> OptionsThenPostAsync<TResponse, TRequest>(TRequest request, string queryString, bool shouldEncode = true) where TRequest : class
        {
            var options_response = await OptionsAsync<TRequest>(request, queryString, shouldEncode);
            // A false probe result returns the probe's own status and message with a
            // WebTrackCompatibilityException. This also covers a 503 produced by
            // HandleConnectionError, so in that case no POST is sent.
            if (!options_response.Response)
                return new ServiceResponse<TResponse>(options_response.StatusCode, options_response.StatusCodeMessage, new WebTrackCompatibilityException(innerException: options_response));
            // The POST repeats the probe's suffix and encoding flag, so both calls hit the same
            // URL with the same body.
            return await PostAsync<TResponse, TRequest>(request, queryString, shouldEncode);
        }

        public Task<ServiceResponse<bool>> HeadAsync(Dictionary<string, object> queryString)
        {
            return this.HeadAsync(this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<bool>> HeadAsync(IEnumerable<string> queryString)
        {
            return this.HeadAsync(this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<bool>> HeadAsync(IEnumerable<string> queryString, Func<IEnumerable<string>, string> @delegate)
        {
            // The caller's delegate builds the suffix, which is then used exactly as returned,
            // without further encoding.
            return this.HeadAsync(@delegate(queryString), shouldEncode: false);
        }

        /// <summary>
        /// HEAD on an action of the controller; a single-parameter action is encoded as one path segment.
        /// </summary>
        public Task<ServiceResponse<bool>> HeadAsync(string controllerAction, bool isSingleParameter, Dictionary<string, object> queryString = null)
        {
            // Example: "a b" with isSingleParameter true and {x: 1} yields "a+b?x=1". With
            // isSingleParameter false the action text is kept as given, so it may contain "/"
            // separators.
            return HeadAsync((isSingleParameter ? WebUtility.UrlEncode(controllerAction) : controllerAction) + (queryString == null ? string.Empty : AddQueryStringParameters(queryString)), shouldEncode: false);
        }

        public Task<ServiceResponse<bool>> HeadAsync(string queryString = null, bool shouldEncode = true)
        {
            // HEAD carries no body, so the overload of InvokeService without a request object is
            // used.
            return HandleConnectionError(() => InvokeService<bool>("HEAD", shouldEncode ? WebUtility.UrlEncode(queryString) : queryString));
        }

        public Task<ServiceResponse<TResponse>> HeadThenGetAsync<TResponse>(Dictionary<string, object> queryString)
        {
            return HeadThenGetAsync<TResponse>(AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> HeadThenGetAsync<TResponse>(IEnumerable<string> queryString)
        {
            return HeadThenGetAsync<TResponse>(AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public async Task<ServiceResponse<TResponse>> HeadThenGetAsync<TResponse>(string queryString, bool shouldEncode = true)
        {
            var service_response = await HeadAsync(queryString, shouldEncode);

            // This is the same gate as in OptionsThenPostAsync: the GET runs only when the HEAD
            // probe answered true.
            if (!service_response.Response)
                return new ServiceResponse<TResponse>(service_response.StatusCode, service_response.StatusCodeMessage, new WebTrackCompatibilityException(innerException: service_response));

            // The GET reuses the HEAD suffix and encoding flag, so both requests address the same
            // resource.
            return await GetAsync<TResponse>(queryString, shouldEncode);
        }


        /// <summary>
        /// Perform a get request
        /// </summary>
        /// <typeparam name="TResponse">The expected data type of the result</typeparam>
        /// <param name="queryString">Url Lookup that defines this particular service call</param>
        public Task<ServiceResponse<TResponse>> GetAsync<TResponse>(Dictionary<string, object> queryString, bool useLongRunningProcedureTimeout = false, bool suppressInformation = true)
        {
            // Both flags are forwarded to the public five-parameter overload so that error
            // messages can be shown when suppressInformation is false.
            return GetAsync<TResponse>(this.AddQueryStringParameters(queryString), shouldEncode: false, useLongRunningProcedureTimeout: useLongRunningProcedureTimeout, suppressInformation: suppressInformation);
        }

        public Task<ServiceResponse<TResponse>> GetAsync<TResponse>(IEnumerable<string> queryString, bool useLongRunningProcedureTimeout = false, bool suppressInformation = true)
        {
            return GetAsync<TResponse>(AddQueryStringParameters(queryString), shouldEncode: false, useLongRunningProcedureTimeout: useLongRunningProcedureTimeout, suppressInformation: suppressInformation);
        }

        /// <summary>
        /// With suppressInformation false, an error reply is also shown to the user as a message.
        /// consumeWidthAwait false lets the reply continue on any thread instead of the caller's context.
        /// </summary>
        public async Task<ServiceResponse<TResponse>> GetAsync<TResponse>(string queryString = null, bool shouldEncode = true, bool useLongRunningProcedureTimeout = false, bool suppressInformation = true, bool consumeWidthAwait = true)
        {
            // With three arguments, overload resolution picks the private three-parameter GetAsync
            // over this method. That candidate needs no omitted optional parameters, so this call
            // does not recurse.
            var response = await GetAsync<TResponse>(queryString, shouldEncode, useLongRunningProcedureTimeout).ConfigureAwait(consumeWidthAwait);
            if (!suppressInformation && response.HasErrors)
                DependencyService.Get<IDependencyMessage>()?.Show(response.StatusCodeMessage ?? response.Exception.Message, true, Common.Objects.Enumerations.ToastType.Error);
            return response;
        }

        private Task<ServiceResponse<TResponse>> GetAsync<TResponse>(string queryString, bool shouldEncode, bool useLongRunningProcedureTimeout)
        {
            // A long-running call takes its timeout from the application instead of the configured
            // Timeout value.
            return HandleConnectionError(() => InvokeService<TResponse>("GET", shouldEncode ? WebUtility.UrlEncode(queryString) : queryString, useLongRunningProcedureTimeout));
        }

        public Task<ServiceResponse<TResponse>> PostAsync<TResponse, TRequest>(TRequest request, string queryString = null, bool shouldEncode = true) where TRequest : class
        {
            // The request object is serialized as the JSON body. The query part follows the same
            // encoding rule as GET.
            return HandleConnectionError(() => InvokeService<TResponse, TRequest>(request, "POST", shouldEncode ? WebUtility.UrlEncode(queryString) : queryString));
        }

        public Task<ServiceResponse<TResponse>> PostAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class
        {
            return PostAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> PostAsync<TResponse, TRequest>(TRequest request, IEnumerable<string> queryString) where TRequest : class
        {
            return PostAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> PutAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class
        {
            return PutAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> PutAsync<TResponse, TRequest>(TRequest request, IEnumerable<string> queryString) where TRequest : class
        {
            return PutAsync<TResponse, TRequest>(request, this.AddQueryStringParameters(queryString), shouldEncode: false);
        }

        public Task<ServiceResponse<TResponse>> PutAsync<TResponse, TRequest>(TRequest request, string queryString = null, bool shouldEncode = true) where TRequest : class
        {
            // PUT follows the same path as POST and differs only in the verb sent.
            return HandleConnectionError(() => InvokeService<TResponse, TRequest>(request, "PUT", shouldEncode ? WebUtility.UrlEncode(queryString) : queryString));
        }

        public Task<ServiceResponse<TResponse>> DeleteAsync<TResponse, TRequest>(TRequest request, Dictionary<string, object> queryString) where TRequest : class
        {
            throw new NotImplementedException();
        }

        public Task<ServiceResponse<bool>> DeleteAsync(string queryString)
        {
            // Unlike the other string overloads, the suffix is sent exactly as given and is never
            // URL-encoded.
            return HandleConnectionError(() => InvokeService<bool>("DELETE", queryString));
        }

        /// <summary>
        /// Helper function to wrap any possible server issues with a timeout response
        /// </summary>
        /// <typeparam name="TType">Generic Service Response data type.  Just pass-through during success.</typeparam>
        /// <param name="delegate">This delegate is expected to return some variation of a ServiceResponse</param>
        /// <returns>
        /// Will return the passed-through value for all successful calls but Status Code 503 for any exception
        /// </returns>
        private Task<ServiceResponse<TType>> HandleConnectionError<TType>(Func<ServiceResponse<TType>> @delegate)
        {
            // Both lambdas capture this variable. The worker records the real exception type here,
            // and the continuation, which runs after it, reads that type to name the inner
            // VelroDexException.
            var exceptionType = typeof(Exception);
            // The completion source lets a failure surface through Task.Result. Reading it
            // re-throws the failure wrapped in an AggregateException, which faults the Task.Run
            // task.
            var taskCompletionSource = new TaskCompletionSource<ServiceResponse<TType>>();

            return Task.Run(() =>
                {
                    try
                    {
                        // The delegate performs a blocking HTTP call, so it runs on a thread-pool
                        // thread and not on the caller's thread.
                        taskCompletionSource.SetResult(@delegate());
                    }
                    catch (Exception exception)
                    {
                        if (exception is TimeoutException)
                        {
                            // A timeout is not treated as a fault here: it becomes a 503 result
                            // with a VelroDexRemoteException, and the continuation then inspects
                            // that result.
                            ServiceResponse<TType> response = new ServiceResponse<TType>(HttpStatusCode.ServiceUnavailable, exception.Message.ToString(), new VelroDexRemoteException(exception.Message.ToString(), exception));

                            taskCompletionSource.SetResult(response);
                        }
                        else
                        {
                            exceptionType = exception.GetType();

                            // Any other exception faults the completion source, so the
                            // continuation takes its IsFaulted branch.
                            taskCompletionSource.SetException(exception);
                        }
                    }

                    return taskCompletionSource.Task.Result;

                }).ContinueWith((previousTask) =>
                {
                    // Every non-timeout exception, including NetworkConnectivityException when
                    // offline, ends up here as a 503. The original exception is carried as the
                    // inner exception, under its type name.
                    if (previousTask.IsFaulted)
                    {
                        // A full garbage collection is queued on the main thread. The 503 response
                        // below is returned without waiting for it.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                        });

                        // GetBaseException strips the aggregate wrappers and recovers the original
                        // exception. For example, a NetworkConnectivityException becomes a 503
                        // whose inner VelroDexException is named "NetworkConnectivityException".
                        return new ServiceResponse<TType>(HttpStatusCode.ServiceUnavailable, HttpStatusCode.ServiceUnavailable.ToString(), new VelroDexRemoteException(HttpStatusCode.ServiceUnavailable.ToString(), new VelroDexException(exceptionType.Name, previousTask.Exception.GetBaseException())));
                    }

                    var result = previousTask.Result;

                    // A result whose exception has a TimeoutException as its inner exception is
                    // rethrown. The returned task then faults instead of completing with a 503.
                    if (result.Exception?.InnerException is TimeoutException)
                        throw result.Exception?.InnerException;

                    return result;
                });
        }

        /// <summary>
        /// Run any attempt expecting a TException and reattempt with passed keepLiveCallback
        /// To update the service connected to
        /// </summary>
        protected async Task<TResult> KeepLiveWhen<TException, TResult>(Func<Task<ServiceResponse<TResult>>> attempt, Func<Task<TResult>> keepLiveCallback = null) where TException : Exception
        {
            // TResult is the bare payload, because the fallback callback returns a value directly
            // and not a ServiceResponse.
            TResult result;

            try
            {
                ServiceResponse<TResult> serviceResponse = await attempt();

                // A response with no exception is returned as its payload whatever its status
                // code.
                if (serviceResponse.Exception != null)
                {
                    // This looks for a VelroDexException directly inside the innermost exception.
                    // It rethrows that exception's TException so the catch below can run the
                    // fallback.
                    var baseException = ((Exception)serviceResponse.Exception).GetBaseException();
                    var baseInnerException = baseException.InnerException as VelroDexException;

                    if (baseInnerException != null)
                    {
                        var typedInnerException = baseInnerException.InnerException as TException;

                        if (typedInnerException != null)
                            throw typedInnerException;
                    }

                    // Status 405 becomes an InvalidOperationException that keeps the numeric code
                    // and message. The fallback handles it only when TException matches it.
                    if (serviceResponse.StatusCode == HttpStatusCode.MethodNotAllowed)
                    {
                        var ie = serviceResponse.Exception.InnerException ?? new Exception(serviceResponse.Exception.Message);

                        throw new InvalidOperationException(string.Format("Error {0}:  {1}", (int)serviceResponse.StatusCode, serviceResponse.StatusCodeMessage), ie);
                    }

                    // Any other non-OK status with an exception, such as the 503 from
                    // HandleConnectionError, is turned into a TimeoutException. This makes the
                    // catch block below run the fallback when one is given.
                    if (serviceResponse.StatusCode != HttpStatusCode.OK)
                        throw new TimeoutException();
                }

                result = serviceResponse.Response;
            }
            catch (Exception exception)
            {
                // Both the chosen exception type and any timeout lead to the callback. Without a
                // callback the exception goes back to the caller.
                if ((exception is TException || exception is TimeoutException) && keepLiveCallback != null)
                {
                    result = await keepLiveCallback();
                }
                else
                {
                    AggregateException ae = exception as AggregateException;

                    // Exceptions that arrive wrapped in an AggregateException are flattened, and
                    // the innermost exception is checked against TException before the exception
                    // is rethrown.
                    if (ae != null && ae.Flatten().GetBaseException() is TException && keepLiveCallback != null)
                        result = await keepLiveCallback();
                    else
                        throw exception;
                }
            }

            // The result is either the attempt's own payload or the value supplied by the
            // fallback.
            return result;
        }
    }
}
