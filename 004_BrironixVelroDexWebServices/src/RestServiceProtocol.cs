using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// This class is responsible for all client service wrappers
    /// Clients should not need much work since request/response wrapping
    /// happens in RestServiceProtocol
    /// </summary>
    public abstract class RestServiceProtocol : IHttpSimpleProtocol
    {
        /// <summary>
        /// The url to connect to
        /// </summary>
        private string url;

        /// <summary>
        /// Connection Timeout
        /// </summary>
        private int timeout;

        /// <summary>
        /// The current application
        /// </summary>
        private IApplication app;

        /// <summary>
        /// An instance for network connectivity checks
        /// </summary>
        private IDependencyNetwork networkHelper;

        /// <summary>
        /// Simple Http Invoker without the ability to change authentication
        /// </summary>
        private IHttpBasic httpBasic;

        /// <summary>
        /// Http Request object
        /// </summary>
        private IDependencyHttpRequest httpRequest;

        /// <summary>
        /// This property must be provided...  It will tell the endpoint where to aim
        /// </summary>
        protected abstract string ControllerName { get; }

        /// <summary>
        /// Application.Current must already implement IApplication here. The stored app is used
        /// later for the long-running timeout and for compatibility registration.
        /// </summary>
        protected RestServiceProtocol()
        {
            this.app = Application.Current as IApplication;
            this.networkHelper = DependencyService.Get<IDependencyNetwork>();
            this.httpRequest = WebServicesFactory.BuildHttpRequest();
        }
        protected VelroDexAuthenticationHeader Authentication { get; private set; }

        /// <summary>
        /// Write only access to the data source
        /// </summary>
        public string DataSource { set { url = value; } }

        /// <summary>
        /// How long to wait when establishing a connection
        /// </summary>
        public int Timeout { set { timeout = value; } }

        /// <summary>
        /// Invoke the service
        /// </summary>
        protected ServiceResponse<TResponse> InvokeService<TResponse>(string httpMethod, string queryString, bool useLongRunningProcedureTimeout = false)
        {
            return InvokeService<TResponse, object>(null, httpMethod, queryString, useLongRunningProcedureTimeout);
        }

        /// <summary>
        /// Invoke the service
        /// </summary>
        protected ServiceResponse<TResponse> InvokeService<TResponse, TRequest>(TRequest request, string httpMethod, string queryString, bool useLongRunningProcedureTimeout = false) where TRequest : class
        {
            ServiceResponse<TResponse> response;
            IApplication app = Application.Current as IApplication;

            // The header is rebuilt on first use and whenever the session's user differs from the
            // cached one. A user switch therefore never sends the previous user's header.
            if (Authentication == null || (app.GetSession().UserID != Authentication?.UserID))
                ResolveAuthentication();

            // The check runs before any address or header is built. The resulting exception
            // becomes a 503 in HandleConnectionError.
            if (IsOnline == false)
                throw new NetworkConnectivityException();

            string url = ResolveDestination(queryString);
            // The header value is the JSON of the authentication object, UTF-8 encoded and then
            // Base64 encoded. For example, JSON "{}" becomes "e30=".
            string asJson = Serialize(Authentication);

            // A null request serializes to an empty body, which is what GET, HEAD and DELETE send.
            string serializedRequest = Serialize(request);
            string authenticationToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(asJson));

            // The HTTP object is disposed as soon as InvokeMethod returns, so the response must be
            // fully read inside this block.
            using (IHttpBasic http = this.httpRequest.Create())
            {
                http.SetUrl(url, (useLongRunningProcedureTimeout ? this.app.LongRunningProcedureTimeout : timeout));
                http.AddHeaderProperty("Content-Type", "application/json");
                http.AddHeaderProperty("Accept", "application/json");
                http.AddHeaderProperty("X-VelroDexAuthentication", authenticationToken);

                response = http.InvokeMethod<TResponse>(httpMethod, serializedRequest);
            }

            return response;
        }

        /// <summary>
        /// Lookup if there is a connection available
        /// </summary>
        public bool IsOnline { get { return NetworkConnectivity.NetworkState != NetworkAccess.None; } }

        /// <summary>
        /// Sets the authentication based on the user configured in the session
        /// </summary>
        private void ResolveAuthentication()
        {
            IApplication app = Application.Current as IApplication;
            ISession session = app.GetSession();
            IDependencyAuthenticationToken iadat = DependencyService.Get<IDependencyAuthenticationToken>();

            iadat.Value = session.AuthenticationToken;

            this.Authentication = new VelroDexAuthenticationHeader(session.UserID, app.ApplicationCode, iadat);
        }

        /// <summary>
        /// Serialize an object used for query string or the request body
        /// </summary>
        private string Serialize<TBody>(TBody obj)
        {
            // Returning "" rather than "null" keeps body-less requests empty.
            if (obj == null)
                return "";

            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Join the serialized request with the connection string to say
        /// http://localhost/mobileservice/api/{ControllerName}/{argKey}={serializedArg0}&{argKey}={serializedArg1}
        /// </summary>
        /// <param name="queryString"></param>
        private string ResolveDestination(string queryString)
        {
            // DataSource must be set before any call, and it must contain "services" in any letter
            // case. Without it, LastIndexOf returns -1 and Substring throws.
            string connectionUrl = url;

            int indexOfServices = connectionUrl.ToLower().LastIndexOf("services");

            connectionUrl = connectionUrl.Substring(0, indexOfServices) + "api/" + this.ControllerName + "/" + (queryString ?? string.Empty);

            return connectionUrl;
        }

        /// <summary>
        /// Generate the query string
        /// For example:   
        /// 
        /// { { "x", "y" }, { "a", "b" } }
        /// 
        /// generates...  ?x=y&a=b
        /// 
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns>A pretty-printed query string</returns>
        protected string AddQueryStringParameters(Dictionary<string, object> queryString)
        {
            // Every value must be non-null, because ToString is called on it.
            if (queryString.Count == 0)
                return string.Empty;

            var queryStringPair = string.Empty;

            // Entries whose value prints as empty are dropped, so {"x","y"},{"a",""} gives "?x=y".
            // If every entry is dropped, the result is "?" alone. Spaces are encoded as '+'.
            var queryStringArray = queryString
                        .Where(w => !string.IsNullOrEmpty(w.Value.ToString()))
                        .Select(s => WebUtility.UrlEncode(s.Key) + "=" + WebUtility.UrlEncode(s.Value.ToString())).ToArray();

            queryStringPair = "?" + string.Join("&", queryStringArray);

            return queryStringPair;
        }

        /// <summary>
        /// Generate the query string
        /// For example:   
        /// 
        /// { "a", "b" }
        /// 
        /// generates...  /a/b
        /// 
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns>A pretty-printed query string</returns>
        protected string AddQueryStringParameters(IEnumerable<string> queryString)
        {
            // The sequence is enumerated several times, so a lazy source is re-evaluated on each
            // pass.
            if (queryString.Count() == 0)
                return string.Empty;

            // A null, empty or whitespace segment would produce an empty path segment such as
            // "a//b", so it is refused.
            if (queryString.Where(n => string.IsNullOrWhiteSpace(n)).Any())
                throw new InvalidOperationException("This query does not allow empty parameters");

            // Each segment is encoded on its own, so a '/' inside a value becomes "%2F" and does
            // not split the path. {"a","b"} gives "a/b" with no leading slash, because
            // ResolveDestination supplies it.
            var queryStringArray = queryString.Select(s => WebUtility.UrlEncode(s)).ToArray();

            var queryStringPair = string.Join("/", queryStringArray);

            return queryStringPair;
        }

        /// <summary>
        /// methodName is filled in by the compiler with the calling method's name. The first
        /// runtime method of that name on the caller's type is the one whose WebTrackVersionCompat
        /// attributes are read.
        /// </summary>
        public Task<TServiceResponse> HandleWebTrackCompatibility<TServiceResponse>(object caller, Func<TServiceResponse> @delegate, [CallerMemberName] string methodName = "") where TServiceResponse : IServiceResponse, new()
        {
            TServiceResponse response = default(TServiceResponse);
            var ret_tcs = new TaskCompletionSource<TServiceResponse>();
            var callerType = caller.GetType();

            try
            {
                // BeginInvoke followed straight away by EndInvoke blocks until the delegate
                // finishes, so the returned task is already completed.
                response = @delegate();

                if (response.HasErrors)
                    throw response.Exception;

                ret_tcs.SetResult(response);
            }
            catch (Exception exception)
            {
                if (exception is WebTrackCompatibilityException)
                {
                    var methodInfo = callerType.GetRuntimeMethods().Where(x => x.Name.Equals(methodName)).FirstOrDefault();
                    var attributes = methodInfo.GetCustomAttributes<WebTrackVersionCompatAttribute>();

                    if (!attributes.Any())
                    {
                        ret_tcs.SetException(new NotImplementedException($" {nameof(WebTrackVersionCompatAttribute)} not found in method {methodInfo}"));
                        return ret_tcs.Task;
                    }

                    // Each attribute is registered with the application, so a version mismatch is
                    // recorded instead of surfacing as an error.
                    foreach (var attribute in attributes)
                        app.RegisterWebTrackCompatCondition(attribute);

                    // The new() constraint guarantees the parameterless constructor that Activator
                    // needs. Only the status code, message and exception are copied, with no
                    // payload.
                    var new_response = (IServiceResponse)Activator.CreateInstance(typeof(TServiceResponse));
                    new_response.StatusCode = response.StatusCode;
                    new_response.StatusCodeMessage = response.StatusCodeMessage;
                    new_response.Exception = response.Exception;

                    ret_tcs.SetResult((TServiceResponse)new_response);
                }
                else
                    ret_tcs.SetException(exception);
            }

            return ret_tcs.Task;
        }
    }
}
