using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Brironix.VelroDex.Common.Util;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>The activity the VelroDex Android code finds behind Forms.Context: a KeyboardActivity that an app's own activity derives from.</summary>
    public abstract class BaseActivity : KeyboardActivity
    {
        readonly Dictionary<PermissionsEnum, string> permissions = new Dictionary<PermissionsEnum, string>();
        Typeface typefaceStyle;

        /// <summary>The icon font (Font Awesome) the VelroDex controls draw their glyphs with.</summary>
        public Typeface TypefaceStyle => typefaceStyle ?? (typefaceStyle = Typeface.CreateFromAsset(Assets, "fontawesome-webfont.ttf"));

        /// <summary>Records the Android permission that stands for a VelroDex permission (AndroidPermissionAttribute).</summary>
        public void NotifyPermissions(PermissionsEnum type, string permission) => permissions[type] = permission;

        public string GetPermissionFor(PermissionsEnum type) => permissions.TryGetValue(type, out var permission) ? permission : null;

        TaskCompletionSource<Intent> scanResult;

        public static bool IsPackageInstalled(string packageName) => Application.Context.PackageManager.GetLaunchIntentForPackage(packageName) != null;

        /// <summary>The code of the next scan the activity gets back; empty when the scan was cancelled.</summary>
        public async Task<string> OnActivityScanResult() => (await (scanResult = new TaskCompletionSource<Intent>()).Task)?.GetStringExtra("SCAN_RESULT") ?? string.Empty;

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            scanResult?.TrySetResult(data);
        }

        /// <summary>Hands the answer to a permission request to the permissions manager that asked.</summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            (Xamarin.Forms.DependencyService.Get<Common.Interfaces.IPermissionRequestor>() as PermissionsManager)?.OnResult(requestCode, grantResults);
        }

        /// <summary>The text with its icon-font glyphs drawn in the icon font.</summary>
        public SpannableStringBuilder AddSpannableIcon(string text)
        {
            text = text ?? string.Empty;
            var spannable = new SpannableStringBuilder(text);
            for (int c = 0; c < text.Length; c++)
                if (text[c] >= 0xF000) spannable.SetSpan(new CustomTypefaceSpan("", TypefaceStyle, Color.White), c, c + 1, SpanTypes.ExclusiveInclusive);
            return spannable;
        }

        /// <summary>Draws the icon-font glyphs in the menu items' titles with the icon font.</summary>
        public void StyleMenuButton(IMenu menu)
        {
            for (int i = 0; i < menu.Size(); i++)
            {
                var item = menu.GetItem(i);
                var text = item.TitleFormatted ?? string.Empty;
                var title = new SpannableStringBuilder(text);
                for (int c = 0; c < text.Length; c++)
                    if (text[c] >= 0xF000) title.SetSpan(new CustomTypefaceSpan("", TypefaceStyle, Color.White), c, c + 1, SpanTypes.ExclusiveInclusive);
                item.SetTitle(title);
            }
        }
    }
}
