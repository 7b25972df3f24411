/*
 * Runs a barcode scan through an activity and reports the outcome as a Task<bool>. It starts
 * CaptureActivity for SCAN_REQUEST and awaits the text delivered by the host BaseActivity. That
 * text is passed through an optional validation function. Forms.Context must be an Activity that
 * is also a BaseActivity, or the casts throw. If the scan activity cannot be found, the method
 * invokes failure and returns false. It then asks, on the UI thread, whether to open a Play Store
 * search for the scanner package.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Brironix.Velrodex.Common.Android.Lib;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    public abstract class BaseDependencyBarCodeImpl : IDependencyBarcodeBase
    {
        #region Memebers

        protected const int SCAN_REQUEST = 9990000;
        protected const string PACKAGE_NAME = "com.google.zxing.client.android";
        protected const string ACTIVITY_NAME = "com.google.zxing.client.android.SCAN";
        protected const string BARCODE_SCANNER_REQUIRED_TITLE = "Barcode Scanner Required";
        protected const string BARCODE_SCANNER_REQUIRED_MSG = "The ZXing barcode scanning app is not installed on this device. Do you want to install it from the Google Play Store?";

        #endregion

        #region Methods

        /// <summary>
        /// The result is the validation verdict on the scanned text, true when no validation is
        /// given, and false when the scan activity is missing.
        /// </summary>
        public virtual Task<bool> ScanCode(Action success, Action failure, Action exception, Func<string, bool> validation)
        {
            return Task.Run(async () =>
            {
                var intent = new Intent("brironix.velrodex.common.android.lib.SCAN", null, Forms.Context, typeof(CaptureActivity));
                intent.SetPackage(PACKAGE_NAME);
                try
                {
                    ((Activity)Forms.Context).StartActivityForResult(intent, SCAN_REQUEST);
                    // The request code passed to StartActivityForResult is SCAN_REQUEST, and this
                    // await completes when the BaseActivity reports the scan result.
                    var results = await ((BaseActivity)Forms.Context).OnActivityScanResult(success, failure);
                    if (validation != null)
                        return validation(results);
                    else
                        return true;
                }
                catch (ActivityNotFoundException)
                {
                    failure?.Invoke();
                    // The dialog is only queued here, so the method returns false before the user
                    // answers.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await MessageBox.Show(BARCODE_SCANNER_REQUIRED_MSG, BARCODE_SCANNER_REQUIRED_TITLE,
                                                  MessageBoxButtons.OKCancel, Xamarin.Forms.Application.Current.MainPage))
                        {
                            try
                            {
                                // The market scheme searches the Play Store by package name.
                                global::Android.Net.Uri uri = global::Android.Net.Uri.Parse("market://search?q=pname:" + PACKAGE_NAME);
                                Intent intent2 = new Intent(Intent.ActionView, uri);
                                Forms.Context.StartActivity(intent2);
                            }
                            catch (Exception e)
                            {
                                await MessageBox.Show(e.Message, "Unable to open Google Play Store", 
                                                      MessageBoxButtons.OK, Xamarin.Forms.Application.Current.MainPage);
                            }
                        }
                        // Runs after the dialog whether the user chose OK or Cancel, and also
                        // after a failed store launch.
                        exception?.Invoke();
                    });
                    return false;
                }
            });
        }

        public virtual Task<bool> ScanCode()
        {
            // Validation that accepts any text, so the result is true unless the scan activity is
            // missing.
            return ScanCode(null, null, null, text => true);
        }

        #endregion
    }
}
