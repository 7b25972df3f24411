/*
 * Wraps a web service reply with its typed payload, HTTP status and any remote exception, and lets
 * the payload be set from an object or from JSON.
 */
using System.Net;
using Brironix.VelroDex.Common.Interfaces;
using Newtonsoft.Json;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A web service reply: the typed payload with its HTTP status and any remote exception.
    /// </summary>
    public class ServiceResponse<T> : IServiceResponse
    {
        /// <summary>
        /// A default response reports 200 OK with no exception.
        /// </summary>
        public ServiceResponse()
        {
            StatusCode = HttpStatusCode.OK;
        }

        public ServiceResponse(HttpStatusCode statusCode, string statusCodeMessage, VelroDexRemoteException exception = null)
        {
            StatusCode = statusCode;
            StatusCodeMessage = statusCodeMessage;
            Exception = exception;
        }

        public T Response { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public string StatusCodeMessage { get; set; }

        public VelroDexRemoteException Exception { get; set; }

        /// <summary>
        /// Errors are judged by Exception alone: a 500 status with no exception still gives false,
        /// and a compatibility exception counts as both an error and a warning.
        /// </summary>
        public bool HasErrors => Exception != null;

        public bool HasCompatibilityWarning => Exception is WebTrackCompatibilityException;

        /// <summary>
        /// MemberwiseClone copies shallowly, so the clone shares its Response and Exception objects
        /// with the original.
        /// </summary>
        public IServiceResponse Clone() => (IServiceResponse)MemberwiseClone();

        /// <summary>
        /// Throws InvalidCastException when the object is not a T.
        /// </summary>
        public void LoadResponse(object reponse) => Response = (T)reponse;

        public object GetResponseObject() => Response;

        public void SetJsonReponse(string json) => Response = JsonConvert.DeserializeObject<T>(json);
    }
}
