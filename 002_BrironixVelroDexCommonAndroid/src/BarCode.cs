/*
 * Provides barcode scanning through the Xamarin.Forms DependencyService. ScanCode picks a path
 * from the application's UseZXingApp flag. With the flag set, the intent targets the external
 * ZXing scanner app. Without it, denied permissions are checked first and the in-app
 * CaptureActivity is launched. Both paths set IsWaitingForExternalResult, start the activity with
 * SCAN_REQUEST, and await the text the current BaseActivity returns from OnActivityScanResult. If
 * no activity matches the intent, the user is offered a Play Store search for the scanner app.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Brironix.VelroDex.Common.Android.DependencyServiceImpl;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Android.Net;
using System.Linq;
using System;
using Android.App;
using Android.OS;
using Brironix.Velrodex.Common.Android.Lib;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Util;
using PermissionsEnum = Brironix.VelroDex.Common.Util.PermissionsEnum;
using PermissionAttribute = Brironix.VelroDex.Common.Util.PermissionAttribute;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.BarCode))]
namespace Brironix.VelroDex.Common.Android
{
    public class BarCode : Java.Lang.Object, IBarCode
    {
        /// <summary>
        /// Intent extra key under which the parsed front camera ID is sent to the scanner.
        /// </summary>
        private const string SCAN_CAMERA_ID = "SCAN_CAMERA_ID";

        /// <summary>
        /// Request code passed to StartActivityForResult for every scan launched here.
        /// </summary>
        private const int SCAN_REQUEST = 9990000;
        private const string PACKAGE_NAME = "com.google.zxing.client.android";
        private const string ACTIVITY_NAME = "com.google.zxing.client.android.SCAN";
        private const string BARCODE_SCANNER_REQUIRED_TITLE = "Barcode Scanner Required";
        private const string BARCODE_SCANNER_REQUIRED_MSG = "The ZXing Barcode Scanner app is not installed on this device. Do you want to install it from the Google Play Store?";

        public bool IsZXingAppInstalled()
        {
            return BaseActivity.IsPackageInstalled(PACKAGE_NAME);
        }

        /// <summary>
        /// Scans the hyphen separated code.
        /// </summary>
        /// <returns>System.Collections.Generic.List&lt;System.String&gt;.</returns>
        [Obsolete("This method will be deleted in future versions.")]
        public Task<List<string>> ScanHyphenSeparatedCode()
        {
            // Starts as a one-element list holding an empty string, so a scan that throws
            // ActivityNotFoundException returns [""] rather than an empty list.
            var strings = new List<string>() { "" };


            return Task.Run(async () =>
            {
                try
                {
                    using (var intent = BuildIntent())
                    {
                        ((VelroDexApplication)Xamarin.Forms.Application.Current).IsWaitingForExternalResult = true;
                        ((Activity)(BaseActivity)Forms.Context).StartActivityForResult(intent, SCAN_REQUEST);

                        string scannerResult = await ((BaseActivity)Forms.Context).OnActivityScanResult();
                        // For example, "AB-12-C" becomes ["AB", "12", "C"]; a result with no
                        // hyphen gives a one-element list.
                        strings = scannerResult.Split('-').ToList();
                    }
                }
                catch (ActivityNotFoundException)
                {
                    PromptToInstallScannerApp();
                }

                return strings;
            });
        }

        public Task<string> ScanCode(bool useFrontCameraIfAvailable)
        {
            VelroDexApplication app = (VelroDexApplication)Xamarin.Forms.Application.Current;

            return Task.Run(async () =>
            {
                // The ZXing path goes straight to the scanner; only the in-app path checks
                // permissions first.
                if (app.UseZXingApp)
                {
                    return await OpenCameraScanner(useFrontCameraIfAvailable);
                }
                else
                {
                    return await OpenCameraScannerWithPermissionRequest(useFrontCameraIfAvailable);
                }
            });
        }

        private Task<string> OpenCameraScanner(bool useFrontCameraIfAvailable)
        {
            return Task.Run<string>(async () =>
            {

                // Stays empty when the scanner activity cannot be found.
                string scannerResult = "";

                try
                {
                    using (Intent intent = BuildIntent())
                    {
                        if (useFrontCameraIfAvailable)
                        {

                            using (var camera = new DependencyDeviceCameraImpl())
                            {
                                int cameraID = 0;
                                // A non-numeric camera ID throws below. That exception is not
                                // caught here, so it faults the returned task, although the
                                // finally block still runs.
                                if (int.TryParse(camera.FrontCameraID, out cameraID))
                                {
                                    intent.PutExtra(BarCode.SCAN_CAMERA_ID, cameraID);
                                }
                                else
                                {
                                    throw new Exception("Front Camera was not recognized.");
                                }
                            }
                        }

                        Activity currentActivity = (BaseActivity)Xamarin.Forms.Forms.Context;
                        ((VelroDexApplication)Xamarin.Forms.Application.Current).IsWaitingForExternalResult = true;
                        currentActivity.StartActivityForResult(intent, SCAN_REQUEST);
                    }

                    // Awaited after the using block, so the intent is already disposed while the
                    // result is pending.
                    scannerResult = await ((BaseActivity)Forms.Context).OnActivityScanResult();
                }
                catch (ActivityNotFoundException)
                {
                    PromptToInstallScannerApp();
                }
                finally
                {
                    // Runs on every outcome, including exceptions. It casts the application's
                    // WorkingPage to VelroDexContentPage and clears its processing state on the
                    // main thread.
                    Device.BeginInvokeOnMainThread(async () => await ((VelroDexContentPage)((VelroDexApplication)Xamarin.Forms.Application.Current).WorkingPage).SetProcessingAsync(false));
                }

                return scannerResult;
            });
        }

        [PermissionAttribute(PermissionsEnum.Camera)]
        [PermissionAttribute(PermissionsEnum.WriteExternalStorage)]
        public async Task<string> OpenCameraScannerWithPermissionRequest(bool useFrontCameraIfAvailable)
        {
            // Gives the caller one task for all outcomes: an empty string after the permission
            // message, the scanned text, or an exception.
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            try
            {
                // Permissions are looked up from this type and this method's name, so renaming the
                // method changes which declared permissions are found.
                List<string> permissions = await VelroDexApplication.GetDeniedPermissions(this.GetType(), nameof(OpenCameraScannerWithPermissionRequest));

                // A null list is treated the same as an empty one, meaning no denied permissions.
                if (permissions?.Any() == true)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Alert.DisplayPermissionsMessage(permissions, "OK");
                        // The result is set only after the alert is dismissed, so the caller keeps
                        // waiting until the user responds.
                        tcs.TrySetResult(String.Empty);
                    });
                }
                else
                {
                    string result = await OpenCameraScanner(useFrontCameraIfAvailable);
                    tcs.TrySetResult(result);
                }

            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }

            return await tcs.Task;
        }

        private static void PromptToInstallScannerApp()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Continues only when the user chooses OK.
                if (await Alert.DisplayAlertPrompt(BARCODE_SCANNER_REQUIRED_TITLE, BARCODE_SCANNER_REQUIRED_MSG, "OK", "Cancel"))
                {
                    try
                    {
                        var uri = global::Android.Net.Uri.Parse(string.Format("market://search?q=pname:{0}", PACKAGE_NAME));
                        using (var intent = new Intent(Intent.ActionView, uri))
                        {
                            Forms.Context.StartActivity(intent);
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure to open the store, such as no app handling market URIs, is
                        // shown to the user instead of being thrown.
                        await Alert.DisplayCustomAlert(String.Format("Unable to open Google Play Store:\r\n\r\n{0}", e.Message), "OK");
                    }
                }
            });
        }

        /// <summary>
        /// Builds the intent.
        /// </summary>
        /// <returns>Intent.</returns>
        private static Intent BuildIntent()
        {
            Intent intent = null;

            if (((VelroDexApplication)Xamarin.Forms.Application.Current).UseZXingApp)
            {
                // SetPackage restricts the implicit scan action to the ZXing app, so no other
                // installed app can answer it.
                intent = new Intent(ACTIVITY_NAME);
                intent.SetPackage(PACKAGE_NAME);
            }
            else
            {
                // An explicit intent to the bundled CaptureActivity, so the external app is never
                // needed on this path.
                intent = new Intent("brironix.velrodex.common.android.lib.SCAN", null, Forms.Context, typeof(CaptureActivity));
            }

            return intent;
        }

    }
}
