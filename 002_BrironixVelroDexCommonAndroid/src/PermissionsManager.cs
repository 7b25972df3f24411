[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.PermissionsManager))]
namespace Brironix.VelroDex.Common.Android
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using global::Android;
  using global::Android.App;
  using global::Android.Content;
  using global::Android.Content.PM;
  using global::Android.OS;
  using Brironix.VelroDex.Common.Interfaces;
  using Brironix.VelroDex.Common.Util;

  /// <summary>
  /// Represents the permissions manager.
  /// </summary>
  public class PermissionsManager : IPermissionRequestor
  {
    /// <summary>
    /// The permission requestor.
    /// </summary>
    private PermissionRequestor permissionRequestor;

    /// <summary>
    /// Lets only one permission request run at a time.
    /// </summary>
    private readonly SemaphoreSlim requestGate = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Occurs when on permission response event arguments.
    /// </summary>
    public event EventHandler<PermissionsEventArgs> OnPermissionResponse;

    /// <summary>
    /// Gets the pending permissions.
    /// </summary>
    /// <returns>The pending permissions.</returns>
    /// <param name="type">Type.</param>
    /// <param name="caller">Caller.</param>
    public Task<List<string>> GetPendingPermissions(Type type, [CallerMemberName]string caller = null)
    {
      var permissionsList = new List<PermissionsEnum>();

      return Task.Run(async() =>
      {
        var methodAttributes = type.GetMethod(caller).GetCustomAttributes(false);
        await this.requestGate.WaitAsync();
        try
        {
          // Calls run one after another, so a new requestor replaces the old one only after the
          // old one has received its results from OnResult.
          this.permissionRequestor = new PermissionRequestor(delegate (object sender, PermissionsEventArgs e)
          {
            var permissions = ((PermissionRequestor)sender).Permissions;
            // An empty result array means the user dismissed the dialog, so it counts as denied too.
            if (e.GrantResults.Length == 0 || e.GrantResults[0] == Permission.Denied)
            {
              if (e.RequestCode == (int)PermissionsEnum.ContactPhoto)
                permissions.Add(PermissionsEnum.ContactPhoto.ToString());
              if (e.RequestCode == (int)PermissionsEnum.Camera)
                permissions.Add(PermissionsEnum.Camera.ToString());
              if (e.RequestCode == (int)PermissionsEnum.Microphone)
                permissions.Add(PermissionsEnum.Microphone.ToString());
              if (e.RequestCode == (int)PermissionsEnum.Phone)
                permissions.Add(PermissionsEnum.Phone.ToString());
              if (e.RequestCode == (int)PermissionsEnum.Location)
                permissions.Add(PermissionsEnum.Location.ToString());
              if (e.RequestCode == (int)PermissionsEnum.ExternalStorage)
                permissions.Add(PermissionsEnum.ExternalStorage.ToString());
            }
          });

          foreach (var attribute in methodAttributes.Where(a => a is Util.PermissionAttribute))
          {
            var permission = (PermissionsEnum)attribute.GetType().GetProperty("Type").GetValue(attribute);
            // Permissions introduced after the device's SDK level are skipped because older versions
            // grant them at install time.
            if ((int)Build.VERSION.SdkInt >= permission.MinAndroidSDK())
            {
              permissionsList.Add(permission);
            }
          }

          // The returned list holds only the names of denied permissions; an empty list means all
          // were granted.
          return await this.permissionRequestor.RequestPermissions(permissionsList);
        }
        finally
        {
          this.requestGate.Release();
        }
      });
    }

    /// <summary>
    /// Raises the result event.
    /// </summary>
    /// <param name="requestCode">Request code.</param>
    /// <param name="grantResults">Grant results.</param>
    internal void OnResult(int requestCode, Permission[] grantResults)
    {
      if (this.permissionRequestor != null)
      {
        // Results reach the current requestor, which is the only one pending, because calls
        // run one after another.
        this.permissionRequestor?.Response(requestCode, grantResults);
      }
    }

    /// <summary>
    /// Represents the permission requestor.
    /// </summary>
    private class PermissionRequestor
    {
      /// <summary>
      /// The request completed.
      /// </summary>
      private TaskCompletionSource<bool> requestCompleted;

      /// <summary>
      /// The event handler.
      /// </summary>
      private EventHandler<PermissionsEventArgs> eventHandler;

      /// <summary>
      /// Initializes a new instance of the <see cref="T:Brironix.VelroDex.Common.Android.PermissionsManager.PermissionRequestor"/> class.
      /// </summary>
      /// <param name="eventHandler">Event handler.</param>
      public PermissionRequestor(EventHandler<PermissionsEventArgs> eventHandler)
      {
        this.eventHandler = eventHandler;
      }

      /// <summary>
      /// Gets the permissions.
      /// </summary>
      /// <value>The permissions.</value>
      public List<string> Permissions { get; private set; } = new List<string>();

      /// <summary>
      /// Response the specified requestCode and grantResults.
      /// </summary>
      /// <param name="requestCode">Request code.</param>
      /// <param name="grantResults">Grant results.</param>
      internal void Response(int requestCode, Permission[] grantResults)
      {
        this.eventHandler.Invoke(this, new PermissionsEventArgs(requestCode, grantResults));

        // Completes the awaited request so the next permission in the sequence is asked for.
        this.requestCompleted?.TrySetResult(true);
      }

      /// <summary>
      /// Requests the permissions.
      /// </summary>
      /// <returns>The permissions.</returns>
      /// <param name="permissions">Permissions.</param>
      public async Task<List<string>> RequestPermissions(IEnumerable<PermissionsEnum> permissions)
      {
        // Permissions are asked one at a time, because each request waits for its own response
        // before the next starts.
        foreach (var permission in permissions)
        {
          await this.RequestPermission(permission);
        }

        return this.Permissions;
      }

      /// <summary>
      /// Requests the permission.
      /// </summary>
      /// <returns>The permission.</returns>
      /// <param name="permission">Permission.</param>
      async Task RequestPermission(PermissionsEnum permission)
      {
        var activity = (BaseActivity)Xamarin.Forms.Forms.Context;
        string androidPermission = activity.GetPermissionFor(permission);

        // Permissions that are already granted, or that have no Android mapping, are not
        // requested, so they raise no callback.
        if (!string.IsNullOrEmpty(androidPermission) && !this.CheckPermission(activity, androidPermission))
        {
          await this.RequestPermission(activity, androidPermission, permission);
        }
      }

      /// <summary>
      /// Checks the permission.
      /// </summary>
      /// <returns><c>true</c>, if permission was checked, <c>false</c> otherwise.</returns>
      /// <param name="activity">Activity.</param>
      /// <param name="permission">Permission.</param>
      public bool CheckPermission(Activity activity, string permission)
      {
        var ret = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(activity, permission);
        return ret == Permission.Granted;
      }

      /// <summary>
      /// Requests the permission.
      /// </summary>
      /// <returns>The permission.</returns>
      /// <param name="activity">Activity.</param>
      /// <param name="permission">Permission.</param>
      /// <param name="type">Type.</param>
      Task<bool> RequestPermission(Activity activity, string permission, PermissionsEnum type)
      {
        // Replaced for each request, so only one request can be pending at a time.
        this.requestCompleted = new TaskCompletionSource<bool>();
        return Task.Run(() =>
        {
          // The request code is the enum value so the response can be mapped back to its
          // permission type.
          AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, new[] { permission }, (int)type);
          return this.requestCompleted.Task;
        });
      }
    }
  }
}
