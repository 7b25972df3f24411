/*
 * Defines a disposable HTTP request: add headers, set URL and timeout, then InvokeMethod
 * synchronously returns a typed ServiceResponse.
 */
using System;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IHttpBasic : IDisposable
    {
        void AddHeaderProperty(string headerName, string headerValue);
        void SetUrl(string url, int timeout);
        ServiceResponse<TResponse> InvokeMethod<TResponse>(string method, string body);
    }
}
