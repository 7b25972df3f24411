/*
 * Parses server version strings into System.Version and orders them part by part, with null ranked
 * below any version. The attribute tags a method with a compatibility key. Its constructor checks
 * that key against the public string constants of WebTrackCompatibilityVersions through reflection
 * and throws if none matches.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A WebTrack (server) version such as "5.0.71", compared part by part.
    /// </summary>
    public class WebTrackVersion : IComparable<WebTrackVersion>
    {
        private readonly Version version;

        public WebTrackVersion(string version)
        {
            // Trim throws on null, and Version.Parse needs two to four numeric parts. For example,
            // "5.0.71" parses to major 5, minor 0, build 71 and revision -1.
            this.version = Version.Parse(version.Trim());
        }

        /// <summary>
        /// A null other ranks below this. Undefined parts count as -1, so "5.0" is less than
        /// "5.0.0".
        /// </summary>
        public int CompareTo(WebTrackVersion other) => other == null ? 1 : version.CompareTo(other.version);

        /// <summary>
        /// Each operator calls a.CompareTo, so a null left operand throws NullReferenceException,
        /// while a null right operand counts as the smallest.
        /// </summary>
        public static bool operator >=(WebTrackVersion a, WebTrackVersion b) => a.CompareTo(b) >= 0;

        public static bool operator <=(WebTrackVersion a, WebTrackVersion b) => a.CompareTo(b) <= 0;

        public static bool operator >(WebTrackVersion a, WebTrackVersion b) => a.CompareTo(b) > 0;

        public static bool operator <(WebTrackVersion a, WebTrackVersion b) => a.CompareTo(b) < 0;

        public override string ToString() => version.ToString();
    }

    /// <summary>
    /// Marks a service method with the compatibility condition it registers when the server lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class WebTrackVersionCompatAttribute : Attribute
    {
        public WebTrackVersionCompatAttribute(string version)
        {
            // Runs whenever the attribute is instantiated through reflection, so an unknown key
            // fails at that point rather than at build time.
            if (!WebTrackCompatibilityVersions.IsValidVersion(version))
                throw new InvalidOperationException("Version is not defined in WebTrackCompatibilityVersions");
            Version = version;
        }

        public string Version { get; }
    }

    /// <summary>
    /// The known compatibility conditions, each keyed by its GUID.
    /// </summary>
    public static class WebTrackCompatibilityVersions
    {
        public const string MobileNotes = "{76C5AC33-834C-4FA7-942E-244F29AED8D2}";
        public const string ProductBarcodeByStockCountID = "{8E025FC3-9E73-429E-A0ED-703560F57D58}";
        public const string PerByProductBarcode = "{8A41E903-D002-4E38-A4B8-25B422A56C75}";

        public static bool IsValidVersion(string version)
        {
            // Matches public static literal (const) fields case-insensitively, so "{76c5ac33-...}"
            // matches MobileNotes. Adding a const here makes its value valid with no other change.
            return typeof(WebTrackCompatibilityVersions).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Any(f => f.IsLiteral && string.Equals((string)f.GetValue(null), version, StringComparison.OrdinalIgnoreCase));
        }
    }
}
