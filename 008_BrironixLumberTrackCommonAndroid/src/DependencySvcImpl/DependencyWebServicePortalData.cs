/*
 * Implements the portal data service for Android. It drives the MobileService SOAP client for
 * device registration and for pulling and pushing transfer files, and it answers device questions
 * such as camera presence, connectivity and the Wi-Fi MAC address. The client lives in one field
 * built by StartDataService, which the constructor and every PullTransferDataFile call run, so
 * later calls use the most recently built client and its URL. Asynchronous pushes report back
 * through OnPushTransferDataFileCompleted, which completes the TaskCompletionSource passed as user
 * state. Barcode scanning launches a capture activity and waits on BaseActivity for its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Hardware.Camera2;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using AndroidX.Core.Content;
using Brironix.Velrodex.Common.Android.Lib;
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.Android.MobileService;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Utils;
using Java.Net;
using Java.Util;
using Mono.Data.Sqlite;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyWebServicePortalData))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
   public class DependencyWebServicePortalData : IDependencyWebServicePortalData
   {
      protected const int SCAN_REQUEST = 9990000;
      protected const string PACKAGE_NAME = "com.google.zxing.client.android";
      protected const string ACTIVITY_NAME = "com.google.zxing.client.android.SCAN";
      protected const string BARCODE_SCANNER_REQUIRED_TITLE = "Barcode Scanner Required";
      protected const string BARCODE_SCANNER_REQUIRED_MSG = "The " + "ZXing" + " barcode scanning app is not installed on this device. Do you want to install it from the Google Play Store?";

      /// <summary>
      /// Shared SOAP client; it is replaced whenever StartDataService runs, so every method uses
      /// whichever instance was built last.
      /// </summary>
      private MobileService.MobileService dataService;
      delegate T RemoteMethodBody<T>();

      public DependencyWebServicePortalData()
      {
         StartDataService();
      }

      /// <summary>
      /// Builds a new client that uses the app's UrlAlternative when it is not empty and otherwise
      /// keeps the Url the client starts with; it also attaches the authentication header and
      /// subscribes the push completion handler.
      /// </summary>
      private void StartDataService()
      {
         string urlAlternative = ((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative;
         dataService = new MobileService.MobileService();
         dataService.Url = string.IsNullOrEmpty(urlAlternative) ? dataService.Url : urlAlternative;
         dataService.WebTrackAuthenticationHeaderValue = new WebTrackAuthenticationHeader();
         dataService.WebTrackAuthenticationHeaderValue.Buffer = Convert.FromBase64String("AUTHENTICATIONBUFFERPLACEHOLDER0");
         dataService.PushTransferDataFileCompleted += OnPushTransferDataFileCompleted;
      }

      public bool HasCamera() 
      {
         // Before Lollipop the Camera2 CameraManager is unavailable, so the package manager's
         // camera feature flag is used; from Lollipop on, any listed camera id counts as a camera.
         if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
         {
            return Xamarin.Forms.Forms.Context.PackageManager.HasSystemFeature(PackageManager.FeatureCamera);
         }
         else
         {
            CameraManager cameraManager = (CameraManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.CameraService);
            string[] cameraIdList = cameraManager.GetCameraIdList();
            return cameraIdList != null && cameraIdList.Length > 0;
         }
      }

      private void OnPushTransferDataFileCompleted(object sender, AsyncCompletedEventArgs e)
      {
         // Only completions started with a TaskCompletionSource<bool> as user state are handled.
         // Cancellation, error and success map to the matching outcome of its task, so an awaiting
         // caller sees a cancellation, the exception or true.
         if (e.UserState is TaskCompletionSource<bool>)
         {
            var tcs = (TaskCompletionSource<bool>)e.UserState;
            if (e.Cancelled)
            {
               tcs.SetCanceled();
            }
            else if (e.Error != null)
            {
               tcs.SetException(e.Error);

            }
            else
            {
               tcs.SetResult(true);
            }
         }
      }

      public Task<bool> TestUrlAlternative()
      {
         return Task.Run(async () =>
         {
            bool result = false;

            ILumberTrackApp app = (ILumberTrackApp)Xamarin.Forms.Application.Current;
            // Only Plant and Warehouse settings probe the alternative URL; every other type
            // returns false without making a request. The timeout string falls back to 60 when
            // TimeoutAlternative renders as empty.
            if (app.SettingsType == ApplicationType.Plant || app.SettingsType == ApplicationType.Warehouse)
            {
               using (var connection = new HttpRequest(app.UrlAlternative, string.IsNullOrEmpty(app.TimeoutAlternative.ToString()) ? "60" : (app.TimeoutAlternative.ToString())))
               {
                  result = await connection.CheckAvailability();
               }
            }
            return result;
         });
      }

      public Task<byte[]> PullTransferDataFile(string appArea, string fileName)
      {
         return Task.Run(() =>
         {
            byte[] fileData = null;
            // The client is rebuilt first so the pull uses the current UrlAlternative; this also
            // replaces the client that the other methods share.
            StartDataService();
            try
            {
               fileData = dataService.PullTransferDataFile(appArea, fileName);
            }
            catch (SoapException ex)
            {
               // A missing-file SOAP fault becomes a NotImplementedException, which faults the
               // returned task. Any other SoapException is swallowed, and the task returns null.
               if (ex.Message.Contains("Could not find file"))
               {
                  throw new NotImplementedException(ex.Message);
               }
            }
            return fileData;
         });
      }

      public Task<bool> CameraScan()
      {
         return Task.Run(async () =>
         {
            bool useCamera = false;
            using (SqliteCommand command = LocalData.Connection.CreateCommand())
            {
               // Camera use is a configuration row in the local Code table. The result is true if
               // any matching row's Val, trimmed and upper-cased, equals YES, and false when no
               // row exists.
               command.CommandText = "SELECT Val FROM Code Where Prefix='CONFIG' and Code='CAMERA' ";
               using (var reader = await command.ExecuteReaderAsync())
               {
                  while (await reader.ReadAsync())
                  {
                     if (reader["Val"]?.ToString().ToUpper().Trim() == "YES")
                     {
                        useCamera = true;
                     }
                  }
               }
            }
            return useCamera;
         });
      }

      public virtual Task<string> ScanCode(Action success, Action failure, Action exception,
         Func<string, bool> validation)
      {
         return Task.Run(async () =>
        {
           ((BaseActivity)Xamarin.Forms.Forms.Context).SetPermissionsCam();
           // The intent names CaptureActivity and is restricted to PACKAGE_NAME; if starting it
           // throws ActivityNotFoundException, the catch below offers to install the scanner.
           Intent intent = new Intent("brironix.velrodex.common.android.lib.SCAN", null, Xamarin.Forms.Forms.Context, typeof(CaptureActivity));
           intent.SetPackage(PACKAGE_NAME);

           var textScanned = string.Empty;

           try
           {
              (Xamarin.Forms.Forms.Context as Activity).StartActivityForResult(intent, SCAN_REQUEST);
              // The scanned text comes from BaseActivity's OnActivityScanResult, which receives
              // the success and failure callbacks.
              textScanned = await ((BaseActivity)Xamarin.Forms.Forms.Context).OnActivityScanResult(success, failure);
           }
           catch (ActivityNotFoundException)
           {
              // When the scanner is missing, the failure callback runs at once and the task
              // returns an empty string, while the prompt runs later on the main thread. The
              // exception callback is invoked after the prompt, whatever the answer.
              failure?.Invoke();

              Device.BeginInvokeOnMainThread(async () =>
              {

                 if (await MessageBox.Show(BARCODE_SCANNER_REQUIRED_MSG, BARCODE_SCANNER_REQUIRED_TITLE, MessageBoxButtons.YesNo, Xamarin.Forms.Application.Current.MainPage))
                 {
                    try
                    {
                       // Opens a Play Store search for the scanner package; any exception from
                       // starting it is shown in a message box instead.
                       global::Android.Net.Uri marketUri = global::Android.Net.Uri.Parse(string.Format("market://search?q=pname:{0}", PACKAGE_NAME));

                       Intent marketIntent = new Intent(Intent.ActionView, marketUri);

                       Xamarin.Forms.Forms.Context.StartActivity(marketIntent);
                    }
                    catch (Exception ex)
                    {
                       await MessageBox.Show(ex.Message, "Unable to open Google Play Store", MessageBoxButtons.OK, Xamarin.Forms.Application.Current.MainPage);
                    }
                 }

                 exception?.Invoke();
              });
           }

           return textScanned;
        });
      }

      public virtual Task<string> ScanCode()
      {
         // Scans with no callbacks and a validation that accepts any text.
         return ScanCode(null, null, null, text => true);
      }


      public String GetMacAddressValue()
      {
         string macAddress = string.Empty;
         // The MAC address is read from the Wi-Fi connection info first. When that reports
         // 02:00:00:00:00:00, it is read instead from a network interface whose name contains
         // wlan0, and the last such interface with a hardware address wins.
         WifiManager wifiManager = (WifiManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.WifiService);
         macAddress = wifiManager.ConnectionInfo.MacAddress;
         if (macAddress == "02:00:00:00:00:00")
         {
            System.Collections.IEnumerable networkInterfaces = Collections.List(NetworkInterface.NetworkInterfaces);
            foreach (var networkInterface in networkInterfaces)
            {
               var netWorkDescr = (networkInterface as NetworkInterface);
               if (netWorkDescr.Name.Contains("wlan0"))
               {
                  byte[] hardwareAddress = (networkInterface as NetworkInterface).GetHardwareAddress();
                  if (hardwareAddress != null)
                  {
                     StringBuilder res1 = new StringBuilder();
                     foreach (var b in hardwareAddress)
                     {
                        String str = String.Empty;
                        // Each byte is written as two upper-case hex digits plus a colon, and the
                        // trailing colon is removed afterwards, so bytes 0x0A and 0xFF give 0A:FF.
                        str = (b & 0xFF).ToString("X2") + ":";
                        if (str.Length == 1)
                           str.Insert(0, "0");
                        res1.Append(str);
                     }
                     macAddress = res1.ToString().Remove(res1.Length - 1);
                  }
               }
            }
         }
         return macAddress;
      }


      public Task<string> RegisterMACAddress(string appName, string newUrl = null)
      {

         string macAddress = string.Empty;
         // The address is worked out the same way as in GetMacAddressValue, synchronously on the
         // caller's thread. It is stored on the app before the registration request is queued.
         WifiManager wifiManager = (WifiManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.WifiService);
         macAddress = wifiManager.ConnectionInfo.MacAddress;
         if (macAddress == "02:00:00:00:00:00")
         {
            System.Collections.IEnumerable networkInterfaces = Collections.List(NetworkInterface.NetworkInterfaces);
            foreach (var networkInterface in networkInterfaces)
            {
               var netWorkDescr = (networkInterface as NetworkInterface);
               if (netWorkDescr.Name.Contains("wlan0"))
               {
                  byte[] hardwareAddress = (networkInterface as NetworkInterface).GetHardwareAddress();
                  if (hardwareAddress != null)
                  {
                     StringBuilder res1 = new StringBuilder();
                     foreach (var b in hardwareAddress)
                     {
                        String str = String.Empty;
                        str = (b & 0xFF).ToString("X2") + ":";
                        if (str.Length == 1)
                           str.Insert(0, "0");
                        res1.Append(str);
                     }
                     macAddress = res1.ToString().Remove(res1.Length - 1);
                  }
               }
            }
         }

         ((ILumberTrackApp)Xamarin.Forms.Application.Current).MacAddress = macAddress;

         return Task.Run(() =>
         {
            bool tryUrlAlternative = false;
            string urlLocal = "";

            // A non-empty newUrl applies to this one request only: the current Url is saved,
            // swapped in for the call and restored once the call returns.
            if (!string.IsNullOrEmpty(newUrl))
            {
               urlLocal = dataService.Url as string;
               dataService.Url = newUrl;
               tryUrlAlternative = true;
            }

            string result = dataService.RegisterMACAddress(appName, macAddress);

            dataService.Url = tryUrlAlternative ? urlLocal : dataService.Url;

            return result;

         });
      }


      public Task<bool> PushTransferDataFile(string appArea, string fileName, byte[] fileData)
      {
         return Task.Run(() =>
         {
            // The synchronous client call blocks a pool thread; the task yields true once it
            // returns, and an exception from the call faults the task.
            dataService.PushTransferDataFile(appArea, fileName, fileData);
            return true;
         });
      }

      public Task<bool> PushTransferDataFileAsync(string appArea, string fileName, byte[] fileData)
      {
         // if for some reason awaiting a void is a problem this is a typical work around
         // by creating a TaskCompletionSource you can create a "waiter" that can wait on some defined state
         var completionState = new TaskCompletionSource<bool>();
         // Task.Run unwraps the inner task, so the returned task finishes only when
         // OnPushTransferDataFileCompleted resolves completionState, not when the push is queued.
         return Task.Run<bool>(() =>
         {
            dataService.PushTransferDataFileAsync(appArea, fileName, fileData, completionState);
            return completionState.Task;
         });

      }

      public bool IsOnline()
      {
         ConnectivityManager cMgr = (ConnectivityManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.ConnectivityService);
         NetworkInfo netInfo = cMgr.ActiveNetworkInfo;
         // Online means an active network exists and is both available and connected; no active
         // network gives false.
         return netInfo != null && netInfo.IsAvailable && netInfo.IsConnected;
      }

   }
}
