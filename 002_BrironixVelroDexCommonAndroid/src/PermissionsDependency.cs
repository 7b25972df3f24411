/*
 * Collects the names of permissions that the user has denied, for a method in the current call
 * stack that carries PermissionAttribute entries. HasRequiredPermissions finds those attributes
 * and, on a background thread, passes each one's type to ValidatePermission. ValidatePermission
 * checks the permission against the current activity and requests it if it is missing. Each
 * request blocks that thread on a shared TaskCompletionSource until OnResult completes it. Denied
 * types are added by name to the shared permissionsList, which HasRequiredPermissions resets on
 * every call and returns as its result.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Brironix.VelroDex.Common.Util;

using Android;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>
    /// Obsolete: this class can be causing some Memory Leak problems. Use PermissionManager class instead.
    /// </summary>
    [Obsolete("Obsolete: this class can be causing some Memory Leak problems. Use PermissionManager class instead.")]
    public static class PermissionsDependency
    {
        /// <summary>
        /// Completed by OnResult to release the thread blocked in RequestPermission. It is replaced
        /// on every request, so only the latest request can be released.
        /// </summary>
        private static TaskCompletionSource<bool> tcs;
        /// <summary>
        /// Names of denied PermissionsEnum values, filled by RequestPermission and OnResult, so
        /// HasRequiredPermissions must assign it before either of them runs.
        /// </summary>
        private static List<string> permissionsList;
        /// <summary>
        /// Obsolete: This Method could be causing some Memory Leak problems. Use static VelroDexApplication.GetDeniedPermissions instead. 
        /// </summary>
        [Obsolete("Obsolete: This Method could be causing some Memory Leak problems. Use static VelroDexApplication.GetDeniedPermissions instead.")]
        public static async Task<List<string>> HasRequiredPermissions([CallerMemberName] string mname = null)
        {
            var stackTrace = new StackTrace();
            var stackFrames = stackTrace.GetFrames().ToList();
            // Frames run from the current method outward, so LastOrDefault picks the outermost
            // method on the stack that carries a PermissionAttribute.
            var callingFrame = stackFrames.LastOrDefault(x =>
                x.GetMethod()
                    .GetCustomAttributes(false)
                    .Where(w => w.GetType() == typeof(PermissionAttribute)).Any());
            if (callingFrame != null)
            {
                var method = callingFrame.GetMethod();
                var attributes = method.GetCustomAttributes(false);
                // Run this on background thread
                return await Task.Run(() =>
                {
                    permissionsList = new List<string>();
                    foreach (var attribute in attributes.Where(w => w.GetType() == typeof(PermissionAttribute)))
                    {
                        // Each PermissionAttribute on the method is read this way, so it needs
                        // a readable "Type" property holding a PermissionsEnum, or this line
                        // throws.
                        ValidatePermission((PermissionsEnum) attribute.GetType().GetProperty("Type").GetValue(attribute));
                    }

                    return permissionsList;
                });
            }

            // Run this on background thread
            return await Task.Run(() =>
            {
                permissionsList = new List<string>();
                return permissionsList;
            });
        }

        private static Task WaitForUI()
        {
            tcs = new TaskCompletionSource<bool>();
            return tcs.Task;
        }


        public static void ValidatePermission(Util.PermissionsEnum type)
        {
            string permission;
            // Xamarin.Forms.Forms.Context must be a BaseActivity here, or the cast throws. A null
            // permission string from GetPermissionFor is skipped without any check or request.
            var activity = (BaseActivity)(object)Xamarin.Forms.Forms.Context; 
            permission = activity.GetPermissionFor(type);
            if (permission != null && !CheckPermission(activity, permission))
            {
                RequestPermission(activity, permission, type);
            }
        }

        public static bool CheckPermission(Activity activity, string permission)
        {
            if (ContextCompat.CheckSelfPermission(activity, permission) == (int) Permission.Granted)
            {
                return true;
            }

            return false;
        }

        public static void RequestPermission(Activity activity, string permission, Util.PermissionsEnum type)
        {
            // When Android says a rationale should be shown, the type is recorded as denied
            // without asking. Otherwise the system dialog is shown and this thread waits for the
            // reply.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, permission))
            {
                permissionsList.Add(type.ToString());
            }
            else
            {
                var waitTask = WaitForUI();
                // The enum value doubles as the request code, which is how OnResult maps the reply
                // back to a type. For example, a Camera request comes back with requestCode equal
                // to (int)PermissionsEnum.Camera.
                ActivityCompat.RequestPermissions(activity, new string[] { permission }, (int)type);
                // Blocks until OnResult completes tcs, so this must not run on the thread that
                // delivers the permission result; HasRequiredPermissions calls it from inside
                // Task.Run.
                waitTask.Wait();

            }
        }

        public static void OnResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // A null or empty result records nothing but still releases the waiting thread.
            if (grantResults == null || grantResults.Length == 0)
            {
                tcs.TrySetResult(true);
                return;
            }

            // Only the first grant result is read, matching the single permission each request
            // sends. The request code picks which type name is recorded.
            if (requestCode == (int) Util.PermissionsEnum.Storage &&
                grantResults[0] == Permission.Denied)
            {

             permissionsList.Add(Util.PermissionsEnum.Storage.ToString());

            }

            if (requestCode == (int)Util.PermissionsEnum.Camera &&
               grantResults[0] == Permission.Denied)
            {
                permissionsList.Add(Util.PermissionsEnum.Camera.ToString());
            }
            if (requestCode == (int)Util.PermissionsEnum.Location &&
               grantResults[0] == Permission.Denied)
            {
                permissionsList.Add(Util.PermissionsEnum.Location.ToString());
            }
            if (requestCode == (int)Util.PermissionsEnum.MicroPhone &&
               grantResults[0] == Permission.Denied)
            {
                permissionsList.Add(Util.PermissionsEnum.MicroPhone.ToString());
            }
            if (requestCode == (int)Util.PermissionsEnum.Contacts && 
               grantResults[0] == Permission.Denied)
            {
                permissionsList.Add(Util.PermissionsEnum.Contacts.ToString());
            }
            if (requestCode == (int)Util.PermissionsEnum.Notification &&
               grantResults[0] == Permission.Denied)
            {
                permissionsList.Add(Util.PermissionsEnum.Notification.ToString());
            }

            // Completes the wait whether or not a type was recorded. TrySetResult ignores a task
            // that is already completed, so a repeated callback for the same request changes
            // nothing.
            tcs.TrySetResult(true);
        }
    }

    
}
