// Stand-in for ModernHttpClient: NativeMessageHandler and NativeCookieHandler handed on to HttpClientHandler and a CookieContainer.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeCookieHandler
    {
        internal readonly CookieContainer Container = new CookieContainer();

        // A snapshot of the cookies stored so far; adding to the returned list stores nothing.
        public List<Cookie> Cookies => Container.GetAllCookies().Cast<Cookie>().ToList();

        public void SetCookies(IEnumerable<Cookie> cookies)
        {
            foreach (var c in cookies) Container.Add(c);
        }
    }

    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler() : this(false, false, null) { }

        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification, NativeCookieHandler cookieHandler = null)
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            if (cookieHandler != null) CookieContainer = cookieHandler.Container;
        }
    }
}
