/*
 * Implements IDependencyPermission with the Android runtime permission API and registers it with
 * the Xamarin.Forms DependencyService. RequestPermission stores a fresh completion source in a
 * static field and returns it at once. The permission check then runs later on the main thread and
 * completes the source with true when the permission is not denied. Otherwise a rationale may be
 * shown and the request goes to the system, and RequestResult completes the same stored source
 * with the outcome. Only one pending request is tracked, because each call replaces the field.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyPermissionImpl))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    internal class DependencyPermissionImpl : IDependencyPermission
    {
        private static TaskCompletionSource<bool> tcs;

        TaskCompletionSource<bool> IDependencyPermission.RequestPermission(string permission, string reason)
        {
            tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(
                async () =>
               {
                    if ((int)ContextCompat.CheckSelfPermission(Forms.Context, permission) == (int)Permission.Denied)
                   {
                       var bActivity = (BaseActivity)Forms.Context;
                       if (ActivityCompat.ShouldShowRequestPermissionRationale((global::Android.App.Activity)bActivity, permission))
                       {
                           await MessageBox.Show(reason);
                       }

                       ActivityCompat.RequestPermissions((global::Android.App.Activity)bActivity, new string[] { permission }, 1);
                   }
                   else
                   {
                       tcs.TrySetResult(true);
                   }
               }
            );

            return tcs;
        }

        void IDependencyPermission.RequestResult(int requestCode, string[] permissions, int grantResult)
        {
            var result = (Permission)grantResult;
            // The null check covers a result arriving before any request. Only a grant result
            // equal to Permission.Granted yields true.
            tcs?.TrySetResult(result == Permission.Granted);
        }
    }
}
