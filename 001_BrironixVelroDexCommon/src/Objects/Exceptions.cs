using System;
using Brironix.VelroDex.Common.Interfaces;

namespace Brironix.VelroDex.Common.Objects
{
    public class VelroDexException : Exception
    {
        public VelroDexException() { }
        public VelroDexException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>
    /// An error reported by, or on the way to, the web service.
    /// </summary>
    public class VelroDexRemoteException : VelroDexException
    {
        public VelroDexRemoteException() { }
        public VelroDexRemoteException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class NetworkConnectivityException : VelroDexException
    {
        public NetworkConnectivityException() : base("No network connection is available.") { }
        public NetworkConnectivityException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>
    /// The service does not offer what the client asked for; the response that said so travels along.
    /// </summary>
    public class WebTrackCompatibilityException : VelroDexRemoteException
    {
        public WebTrackCompatibilityException(string message = null, IServiceResponse innerException = null)
            : base(message ?? $"The web service does not support this request ({(int?)innerException?.StatusCode} {innerException?.StatusCodeMessage})".Replace("( )", "").Trim())
        {
            Response = innerException;
        }

        public IServiceResponse Response { get; }
    }
}
