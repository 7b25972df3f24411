/*
 * Sends HTTP requests to one URL for the app's remote service, using the app-wide session cookie
 * and the app's configured timeout. Authenticate posts form credentials through an HttpClient
 * built on a native handler and stores the returned JSESSIONID cookie on the shared session. The
 * GET, POST and DELETE helpers build HttpWebRequest objects that carry the cookie read from the
 * session when this instance was constructed. Non-OK statuses raise exceptions, and JSON bodies
 * are deserialized into the caller's type and usually passed to GetError. Each call runs on the
 * thread pool through Task.Run, and Url must be set before any request is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Abstract;
using Newtonsoft.Json.Linq;
using System.IO;
using ModernHttpClient;
using System.Net.Http.Headers;
using System.Net.Http;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Utils
{
    public class HttpRequest : IDisposable
    {
        #region Fields & Properties

        private const string JSESSIONID = "JSESSIONID";
        private CookieContainer authContainer;
        public string Url { private get; set; }
        public string User { get; private set; }
        /// <summary>
        /// Read from the app when the instance is created and used as seconds when the HttpClient
        /// timeout is built.
        /// </summary>
        private int timeout = ((ILumberTrackApp)Application.Current).Timeout;
        /// <summary>
        /// Parses a timeout given as text. For example, "30" gives 30, while "abc" or null falls
        /// back to the app's Timeout value.
        /// </summary>
        public string Timeout {
            set {
                if(value != null)
                {
                    // TryParse writes 0 into timeout when parsing fails, and the ternary then
                    // replaces that 0 with the app default.
                    timeout = int.TryParse(value, out timeout) ? timeout : ((ILumberTrackApp)Application.Current).Timeout;
                }
                else
                {
                    timeout = ((ILumberTrackApp)Application.Current).Timeout;
                }
            }
        } 

        private SessionBase session;
        private Cookie authentication;
        private NativeMessageHandler nativeMessageHandler;
        private NativeCookieHandler nativeCookieHandler;
        #endregion Fields & Properties

        #region Constructor
        public HttpRequest()
        {
            session = (SessionBase)((ILumberTrackApp)Application.Current).Session;
            // The cookie is copied once here. Requests from this instance therefore use the
            // session cookie as it was at construction, and a cookie stored later by Authenticate
            // reaches only instances created afterwards.
            authentication = session.Cookie;
        }

        /// <summary>
        /// OriginalString passes the URL on exactly as the caller wrote it, rather than in the
        /// Uri's normalized form.
        /// </summary>
        public HttpRequest(System.Uri uri, string timeout = null):this(uri.OriginalString, timeout)
        {

        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the session and cookie are loaded
        /// before Url and Timeout are assigned.
        /// </summary>
        public HttpRequest(string url, string timeout = null) : this()
        {
            Url = url;
            Timeout = timeout;
        }
        #endregion Constructor

        #region functions
        /// <summary>
        /// Each call replaces the cookie handler and message handler fields. Authenticate reads
        /// cookies back from the handler that belongs to the client it has just used.
        /// </summary>
        private HttpClient CreateHttpBaseClient()
        {
            nativeCookieHandler = new NativeCookieHandler();
            // Seeds the cookie jar with an empty JSESSIONID entry, so the handler has a cookie of
            // that name before the login response arrives.
            nativeCookieHandler.Cookies.Add(new Cookie(JSESSIONID, ""));
            nativeMessageHandler = new NativeMessageHandler(false, false, nativeCookieHandler)
            {
                UseCookies = true
            };
            // The timeout field is taken as seconds; a value of 30 gives a 30-second request
            // limit.
            var httpClient = new HttpClient(nativeMessageHandler) { Timeout = new TimeSpan(0, 0, timeout) };

            // These default headers are sent with every request made through this client.
            httpClient.DefaultRequestHeaders.Add("Authorization", "Basic Og==");
            httpClient.DefaultRequestHeaders.Add("Accept-Language", "en-US,en;q=0.8");
            httpClient.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }

        /// <summary>
        /// User is assigned before the request is sent, so it keeps the given name even when
        /// authentication fails.
        /// </summary>
        public Task<bool> Authenticate(string user, string password)
        {
            this.User = user;

            var credentials = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("j_username", user),
                new KeyValuePair<string, string>("j_password", password)
            };


            return Task.Run<bool>(() =>
            {
                using (var httpClient = CreateHttpBaseClient())
                {
                    try
                    {
                        var content = new FormUrlEncodedContent(credentials);
                        content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        // Blocks the worker thread until the POST completes; the surrounding
                        // Task.Run keeps the caller from blocking.
                        var requestResult = httpClient.PostAsync(Url, content).Result;
                        var getSessionCookie = requestResult.Headers.SingleOrDefault(header => header.Key == "Set-Cookie");
                        // Takes the first JSESSIONID cookie in the handler's jar, or null if there
                        // is none.
                        var sessionCookieValue = nativeCookieHandler.Cookies?.Where(w => w.Name == JSESSIONID)?.FirstOrDefault()??null;
                        // The cookie is stored on the shared session before the status check, so
                        // it is saved even when the status check then fails.
                        session.Cookie = sessionCookieValue;
                        // A non-2xx status throws here and is wrapped in a WebException below. A
                        // 2xx status other than 200 returns false.
                        requestResult.EnsureSuccessStatusCode();
                        return (int)requestResult.StatusCode == 200;
                    }
                    catch (Exception ex)
                    {
                        throw new WebException("Authorization has failed", ex);
                    }
                }
            });
        }

        /// <summary>
        /// Posts to Url with the captured cookie and no request body. A non-OK status that reaches
        /// the check throws an HttpRequestException carrying the status name.
        /// </summary>
        public Task<bool> Disconnect()
        {
            return Task.Run<bool>(() =>
            {
                var request = CreateBaseCookieRequest();
                request.Method = "POST";
                request.AllowReadStreamBuffering = false;
                request.ContentType = "application/json";
                var contentBytes = string.Empty;
                var utf8 = new UTF8Encoding();
                var response = request.GetResponseAsync().Result as HttpWebResponse;
                if (!response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                }
                return (int)response.StatusCode == 200;
            });
        }

        /// <summary>
        /// Builds a request to Url with a fresh container holding the cookie captured at
        /// construction. It also sets the raw Cookie header to that cookie's Value alone.
        /// </summary>
        private HttpWebRequest CreateBaseCookieRequest()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(Url));
            request.CookieContainer = new CookieContainer();
            request.CookieContainer.Add(new Uri(Url), authentication);
            request.Headers["Cookie"] = authentication.Value;
            return request;
        }

        /// <summary>
        /// Reads the body as text, deserializes it into TResult and runs GetError on the result.
        /// Any failure, including one raised by GetError, is wrapped in a PickingRemoteException
        /// that keeps the original as its inner exception.
        /// </summary>
        public async Task<TResult> GetAsync<TResult>()
        {
            var serializeValue = default(TResult);
            var stringResponse = string.Empty;
            serializeValue = await Task.Run<TResult>(async () => {
                try
                {
                    var request = CreateBaseCookieRequest();
                    request.Method = "GET";
                    var response = (HttpWebResponse)request.GetResponseAsync().Result;
                    if (!response.StatusCode.Equals(HttpStatusCode.OK))
                        throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                    stringResponse = await new StreamReader(response.GetResponseStream()).ReadToEndAsync();
                    serializeValue = JsonConvert.DeserializeObject<TResult>(stringResponse);
                    GetError(serializeValue);
                }
                catch (Exception ex)
                {
                    throw new PickingRemoteException("An error occurred getting the server response.", ex);
                }
                return serializeValue;
            });
            return serializeValue;
        }

        /// <summary>
        /// Same request as GetAsync, but the deserialized value is not passed to GetError. The
        /// wrapping exception also carries no inner exception.
        /// </summary>
        public async Task<TResult> GetAsyncSimple<TResult>()
        {
            var serializeValue = default(TResult);
            var stringResponse = string.Empty;
            serializeValue = await Task.Run<TResult>(async () => {
                try
                {
                    var request = CreateBaseCookieRequest();
                    request.Method = "GET";
                    var response = (HttpWebResponse)request.GetResponseAsync().Result;
                    if (!response.StatusCode.Equals(HttpStatusCode.OK))
                        throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                    stringResponse = await new StreamReader(response.GetResponseStream()).ReadToEndAsync();
                    serializeValue = JsonConvert.DeserializeObject<TResult>(stringResponse);;
                }
                catch (Exception ex)
                {
                    throw new PickingRemoteException("An error occurred getting the server response.");
                }
                return serializeValue;
            });
            return serializeValue;
        }

        /// <summary>
        /// Sends postData as a UTF-8 JSON body with POST, then deserializes the reply and runs
        /// GetError on it.
        /// </summary>
        public Task<TResult> PostAsync<TResult>(string postData)
        {
            return Task.Run<TResult>(async () =>
            {
                TResult serializeValue;
                try
                {
                    var request = CreateBaseCookieRequest();
                    request.Method = "POST";
                    request.AllowReadStreamBuffering = false;
                    request.ContentType = "application/json";
                    var contentBytes = string.Empty;
                    var utf8 = new UTF8Encoding();
                    // A null postData makes GetBytes throw. That exception falls into the generic
                    // branch below.
                    byte[] bytes = utf8.GetBytes(postData);
                    var writeStream = await request.GetRequestStreamAsync();
                    writeStream.Write(bytes, 0, bytes.Length);
                    var myResponse = await request.GetResponseAsync();
                    var response = myResponse as HttpWebResponse;
                    if (!response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                    }
                    var responseString = new StreamReader(response.GetResponseStream()).ReadToEndAsync();
                    serializeValue = JsonConvert.DeserializeObject<TResult>(await responseString);
                    GetError(serializeValue);
                }
                catch (Exception e)
                {
                    // Only failures whose type name is JsonReaderException become
                    // PickingRemoteException. Every other failure is rethrown as a plain Exception
                    // that keeps the message but not the original type or inner exception.
                    if(e.GetType().Name == "JsonReaderException")
                        throw new PickingRemoteException("An error occurred getting the server response.");

                    throw new Exception(e.Message);
                }
                return serializeValue;
            });
        }

        /// <summary>
        /// Virtual, so a subclass can replace the error check that every helper except
        /// GetAsyncSimple runs on the deserialized value.
        /// </summary>
        protected virtual void GetError<TResult>(TResult serializeValue)
        {
            // The deserialized object is handed over unchanged, whatever TResult is.
            LumberTrackException.GetErrorAlert(serializeValue);
        }

        /// <summary>
        /// Sends DELETE without a body and reads the reply synchronously with ReadToEnd. Any
        /// failure becomes a PickingRemoteException with no inner exception.
        /// </summary>
        public Task<TResult> DeleteAsync<TResult>()
        {
            return Task.Run<TResult>(() =>
            {
                var serializeValue = default(TResult);
                try
                {
                    var request = CreateBaseCookieRequest();
                    request.Method = "DELETE";
                    request.AllowReadStreamBuffering = false;
                    request.ContentType = "application/json";
                    var contentBytes = string.Empty;
                    var response = request.GetResponseAsync().Result as HttpWebResponse;
                    if (!response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                    }
                    serializeValue = JsonConvert.DeserializeObject<TResult>(new StreamReader(response.GetResponseStream()).ReadToEnd());
                    GetError(serializeValue);
                }
                catch (Exception e)
                {
                    throw new PickingRemoteException("An error occurred getting the server response.");
                }
                return serializeValue;
            });
        }

        /// <summary>
        /// Like DeleteAsync, but writes postData into the request body as UTF-8 JSON before the
        /// response is read.
        /// </summary>
        public Task<TResult> DeleteWithParamAsync<TResult>(string postData)
        {
            return Task.Run<TResult>(async () =>
            {
                var serializeValue = default(TResult);
                try
                {
                    var request = CreateBaseCookieRequest();
                    request.Method = "DELETE";
                    request.AllowReadStreamBuffering = false;
                    request.ContentType = "application/json";
                    var contentBytes = string.Empty;
                    var utf8 = new UTF8Encoding();
                    byte[] bytes = utf8.GetBytes(postData);
                    var writeStream = await request.GetRequestStreamAsync();
                    writeStream.Write(bytes, 0, bytes.Length);
                    // The response is awaited by blocking on Result rather than with await, unlike
                    // the request stream just above.
                    var response = request.GetResponseAsync().Result as HttpWebResponse;
                    if (!response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        throw new System.Net.Http.HttpRequestException(Convert.ToString(response.StatusCode));
                    }
                    serializeValue = JsonConvert.DeserializeObject<TResult>(new StreamReader(response.GetResponseStream()).ReadToEnd());
                    GetError(serializeValue);
                }
                catch (Exception e)
                {
                    throw new PickingRemoteException("An error occurred getting the server response.");
                }
                return serializeValue;
            });
        }

        /// <summary>
        /// Sends a plain GET to Url without the session cookie. It returns true only for status
        /// 200, and the response is disposed after its status is read.
        /// </summary>
        public Task<bool> CheckAvailability()
        {
            return Task.Run<bool>(() =>
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(Url));
                request.Method = "GET";
                using (var response = request.GetResponseAsync().Result as HttpWebResponse)
                {
                    return (int)response.StatusCode == 200;
                }
            });
        }

        #endregion functions

        #region IDisposable support
        /// <summary>
        /// Clears the authContainer reference and nothing else.
        /// </summary>
        public void Dispose()
        {
            this.authContainer = null;
        }
        #endregion
    }
}
