/*
 * Abstract HTTP transport behind IHttpBasic: subclasses supply headers, the URL and timeout, and
 * method invocation, while Dispose does nothing unless overridden.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;

namespace Brironix.VelroDex.WebServices
{
    public abstract class HttpBasicBase : IHttpBasic, IDisposable
    {
        public abstract void AddHeaderProperty(string headerName, string headerValue);
        public abstract ServiceResponse<TResponse> InvokeMethod<TResponse>(string method, string body);
        public abstract void SetUrl(string url, int timeout);
        
        public virtual void Dispose() { }
    }
}
