using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Core
{
    public static class Icons
    {
        public const string FilterIcon = "\uf0b0";
    }

    public static class PageTextExtensions
    {
        // The text for a key from the application resources; the key itself when none is there.
        public static string Translate(this Page page, string key) =>
            Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var value) && value is string text ? text : key;
    }
}
