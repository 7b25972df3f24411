using System;

namespace Brironix.LumberTrack.Picking.Model
{
    /// <summary>
    /// View model classes (and properties) carry the service address; the base comes from the running app at attribute
    /// creation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class UrlAttribute : Attribute
    {
        #region Constructors

        public UrlAttribute()
        {
            // Requires Application.Current to be the App; reading the attribute before the app
            // starts throws.
            App app = (App)App.Current;
            BaseUri = app.Uri;
        }

        public UrlAttribute(string relativePath) : this()
        {
            RelativePath = relativePath;
        }

        #endregion

        #region Properties

        public Uri Uri
        {
            // Built on each read; a RelativePath starting with "/" replaces the base path instead
            // of appending to it.
            get { return new Uri(BaseUri, RelativePath); }
        }

        public string Url
        {
            get { return Uri.OriginalString; }
        }

        /// <summary>
        /// Write-only from outside so callers read the combined Url rather than the raw path.
        /// </summary>
        public string RelativePath { private get; set; }

        public Uri BaseUri { get; private set; }

        #endregion
    }
}
