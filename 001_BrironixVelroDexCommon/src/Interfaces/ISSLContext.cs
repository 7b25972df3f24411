/*
 * Declares access to an SSL context returned as IDisposable, plus a Google APIs flag.
 */
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface ISSLContext
    {
        IDisposable GetSSLContext();
        bool HasGoogleApis { get; }
    }
}
