/*
 * Sends one HTTP request and turns the reply into a ServiceResponse. A caller sets headers and the
 * URL on one instance, then calls InvokeMethod once; those calls share the HttpClient and
 * HttpRequestMessage fields. HttpClient will not send the same request message twice, so each
 * request needs a new instance, and HttpRequestDependency.Create returns a new one on each call.
 * Bodies go out as UTF-8, replies are read as text and deserialized with Json.NET, and non-2xx
 * replies are returned rather than thrown.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices;
using Brironix.VelroDex.WebServices.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;

[assembly: Dependency(typeof(HttpRequestDependency))]
[assembly: Dependency(typeof(AuthenticationTokenDependency))]

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// Sends one REST request over HttpClient and maps the reply onto a ServiceResponse.
    /// </summary>
    public class HttpBasic : HttpBasicBase
    {
        /// <summary>
        /// Owned by this instance and released in Dispose, together with the request.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        private readonly HttpRequestMessage request = new HttpRequestMessage();
        /// <summary>
        /// Kept apart because Content-Type is a content header: it cannot be added to
        /// request.Headers, so it is applied only when the body content is built.
        /// </summary>
        private string contentType = "application/json";

        public override void AddHeaderProperty(string headerName, string headerValue)
        {
            if (string.Equals(headerName, "Content-Type", StringComparison.OrdinalIgnoreCase))
                contentType = headerValue;
            else
                request.Headers.TryAddWithoutValidation(headerName, headerValue);
        }

        /// <summary>
        /// The timeout is in seconds.
        /// </summary>
        public override void SetUrl(string url, int timeout)
        {
            request.RequestUri = new Uri(url);
            // A timeout of 0 or less means no limit; 30 gives 30 seconds.
            client.Timeout = timeout > 0 ? TimeSpan.FromSeconds(timeout) : System.Threading.Timeout.InfiniteTimeSpan;
        }

        /// <summary>
        /// A 2xx reply carries the JSON payload (for HEAD and OPTIONS: true); any other status comes back
        /// with its reason and a VelroDexRemoteException; a timeout throws TimeoutException.
        /// </summary>
        public override ServiceResponse<TResponse> InvokeMethod<TResponse>(string method, string body)
        {
            request.Method = new HttpMethod(method);
            if (!string.IsNullOrEmpty(body))
                request.Content = new StringContent(body, Encoding.UTF8, contentType.Split(';')[0]);

            HttpResponseMessage reply;
            try
            {
                reply = client.Send(request);
            }
            catch (System.Threading.Tasks.TaskCanceledException e) when (!e.CancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException($"The request to {request.RequestUri} timed out.", e);
            }

            // The body is read before the status check so that it can serve as the error message.
            string text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            var response = new ServiceResponse<TResponse>(reply.StatusCode, reply.ReasonPhrase);
            if (!reply.IsSuccessStatusCode)
            {
                // An empty error body gives a message such as "404 Not Found".
                response.Exception = new VelroDexRemoteException(string.IsNullOrWhiteSpace(text) ? $"{(int)reply.StatusCode} {reply.ReasonPhrase}" : text);
                return response;
            }

            // The method match is case-sensitive, so "head" takes the body path instead.
            if (method == "HEAD" || method == "OPTIONS")
                response.LoadResponse(typeof(TResponse) == typeof(bool) ? (object)true : default(TResponse));
            else if (!string.IsNullOrWhiteSpace(text))
                response.Response = typeof(TResponse) == typeof(string) && !text.TrimStart().StartsWith("\"")
                    ? (TResponse)(object)text
                    : JsonConvert.DeserializeObject<TResponse>(text);
            return response;
        }

        public override void Dispose()
        {
            request.Dispose();
            client.Dispose();
        }
    }

    public class HttpRequestDependency : IDependencyHttpRequest
    {
        public IHttpBasic Create() => new HttpBasic();
    }

    /// <summary>
    /// The session token sent in the authentication header.
    /// </summary>
    public class AuthenticationTokenDependency : IDependencyAuthenticationToken
    {
        public string Value { get; set; }

        /// <summary>
        /// Only checks that Value is non-empty; userId and clientId are not used.
        /// </summary>
        public bool IsValid(int userId, string clientId) => !string.IsNullOrEmpty(Value);
    }
}
