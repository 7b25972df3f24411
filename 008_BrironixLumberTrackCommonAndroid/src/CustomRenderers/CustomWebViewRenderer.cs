/*
 * Shows a CustomWebView on Android by loading the pdf.js viewer page bundled in the app's assets
 * and passing it, as the file query parameter, a path in the temporary directory built from the
 * view's Uri.
 */
using Android.Webkit;
using Brironix.LumberTrack.Common.Utils;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.Utils.CustomWebView), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.CustomWebViewRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer() : base(Xamarin.Forms.Forms.Context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                CustomWebView webView = base.Element as CustomWebView;

                // The view's Uri is used as a file name relative to the temp directory; for
                // example, "report.pdf" becomes a path under Path.GetTempPath().
                string pdfFilename = Path.Combine(Path.GetTempPath().ToString(), webView.Uri);

                // The viewer page is loaded from a file URL and reads the PDF from another file
                // path, so file access from file URLs has to be allowed first.
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowFileAccess = true;
                Control.LoadUrl(string.Format("file:///android_asset/pdfjs/web/viewer.html?file={0}", pdfFilename));
            }
        }
    }
}
