/*
 * Makes a deep copy through a JSON round trip and turns Set-Cookie response headers into a cookie
 * container.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net;

namespace Brironix.LumberTrack.Common.Utils
{
    // Extensions for deep copy and cookie reading.
    public static class Extensions
    {
        public static T Clone<T>(this T instance)
        {
            // Setters run again during deserialization, and only members that Json.NET writes and
            // sets back survive; null stays null.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(instance));
        }

        internal static CookieContainer ReadCookies(this HttpResponseMessage response)
        {
            // Cookies are scoped to the request URI, so the response must still carry its
            // RequestMessage.
            Uri uri = response.RequestMessage.RequestUri;
            CookieContainer cookies = new CookieContainer();
            IEnumerable<string> cookieElements;

            if (response.Headers.TryGetValues("set-cookie", out cookieElements))
                foreach (string cookieData in cookieElements)
                {
                    cookies.SetCookies(uri, cookieData);
                }

            return cookies;
        }
    }
}
