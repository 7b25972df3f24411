/*
 * Registers an Android implementation of device queries with the Xamarin.Forms DependencyService.
 * It can read a named app asset as text, read the Android secure ID, map between integer key codes
 * and Android Keycode names, report whether the current activity uses AppCompat, and return the
 * first address the host name resolves to. Each method reads from Forms.Context or static platform
 * APIs and keeps no state between calls.
 */
using Brironix.VelroDex.Common.Interfaces;
using System;
using System.Net;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyDeviceImpl))]

namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
    public class DependencyDeviceImpl : IDevice
    {
        /// <summary>
        /// Gets the local xml.
        /// </summary>
        /// <returns>The local xml.</returns>
        /// <param name="xmlName">Xml name.</param>
        public string LoadEmbeddedXML(string xmlName)
        {
            // Assets.Open signals a missing asset with a Java FileNotFoundException, which is
            // rethrown below as the .NET FileNotFoundException carrying the asset name, so shared
            // code can catch a platform-neutral type.
            try
            {
                // Disposing the reader also closes the asset stream once the whole text has been
                // read.
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(Forms.Context.Assets.Open(xmlName)))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                throw new System.IO.FileNotFoundException($"Unable to download element {xmlName} or it is not found in device");
            }

        }

        /// <summary>
        /// Gets the device unique identifier.
        /// </summary>
        /// <returns>The device unique identifier.</returns>
        public string GetDeviceUniqueIdentifier()
        {
            // Reads Settings.Secure ANDROID_ID through the context's content resolver.
            return global::Android.Provider.Settings.Secure.GetString(Forms.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
        }

        public bool IsKeyCodeOf(int keyCode, string keyCodeName)
        {
            global::Android.Views.Keycode keyCodeFromString;
            // The name is matched against the Keycode members, so IsKeyCodeOf(66, "Enter") is
            // true; an unknown name leaves wasParsed false, and the method returns false without
            // comparing.
            bool wasParsed = Enum.TryParse(keyCodeName, out keyCodeFromString);

            return wasParsed && ((int)keyCodeFromString == keyCode);
        }

        public string GetKeyCodeName(int keyCode)
        {
            global::Android.Views.Keycode keyCodeFromString;
            try { keyCodeFromString = (global::Android.Views.Keycode)keyCode; }
            catch (InvalidCastException) { keyCodeFromString = 0; }

            // A value with no named Keycode member prints as its digits rather than a name.
            return keyCodeFromString.ToString();
        }

        public bool IsAppCompat(IPlatformElementConfiguration<Xamarin.Forms.PlatformConfiguration.Android, Element> android)
        {
            return ((BaseActivity)Forms.Context).IsAppCompat;
        }

        public string GetIPAddress()
        {
            // Resolves the device's own host name and returns the first address as text, in the
            // order DNS gives them.
            var address = Dns.GetHostAddresses(Dns.GetHostName());
            return address != null && address[0] != null ? address[0].ToString() : null;
        }
    }


}
