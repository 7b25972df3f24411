[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyLocationServicesMonitorImpl))]
namespace Brironix.VelroDex.Common.Android
{
  using System;
  using System.Linq;
  using System.Threading.Tasks;
  using global::Android.Content;
  using global::Android.Locations;
  using global::Android.OS;
  using global::Android.Runtime;
  using Brironix.VelroDex.Common.Objects;
  using Brironix.VelroDex.Common.UI;
  using Brironix.VelroDex.Common.Util;
  using Xamarin.Forms;

  /// <summary>
  /// Represents the dependency location services monitor implementation.
  /// </summary>
  public class DependencyLocationServicesMonitorImpl : Java.Lang.Object, ILocationServicesMonitor, ILocationListener
  {
    /// <summary>
    /// The location.
    /// </summary>
    private Location location;

    /// <summary>
    /// The location services monitor.
    /// </summary>
    private LocationManager locationManager;

    /// <summary>
    /// Permissions the validated.
    /// </summary>
    private event EventHandler<TaskCompletionSource<bool>> PermissionsValidated;

    /// <summary>
    /// Occurs when location services disabled.
    /// </summary>
    public event EventHandler LocationServicesDisabled;

    /// <summary>
    /// Occurs when authorization denied.
    /// </summary>
    public event EventHandler AuthorizationDenied;

    /// <summary>
    /// Occurs when gps signal lost.
    /// </summary>
    public event EventHandler GpsSignalLost;

    /// <summary>
    /// Occurs when location changed.
    /// </summary>
    public event EventHandler LocationChanged;

    /// <summary>
    /// Occurs when gps not detected.
    /// </summary>
    public event EventHandler GpsNotDetected;

    /// <summary>
    /// Gets a value indicating whether this instance has location permission.
    /// </summary>
    /// <value><c>true</c> if this instance has location permission; otherwise, <c>false</c>.</value>
    public bool HasLocationPermission { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this instance are location services enabled.
    /// </summary>
    /// <value><c>true</c> if this instance are location services enabled; otherwise, <c>false</c>.</value>
    public bool AreLocationServicesEnabled { get; private set; }

    /// <summary>
    /// Start the location services monitor.
    /// </summary>
    [Permission(PermissionsEnum.Location)]
    public void Start()
    {
      var result = new TaskCompletionSource<bool>();
      // The handler is attached only when the event has no subscribers, so repeated calls to Start
      // do not stack up handlers.
      if (!this.PermissionsValidated?.GetInvocationList()?.Any() ?? true)
      {
        this.PermissionsValidated += this.OnPermissionsValidated;
      }

      try
      {
        // The callback runs when the permission check handler returns; it then awaits the
        // completion source that the handler fills in.
        // Delegate BeginInvoke is not supported on .NET; the handler runs on the pool and the callback follows it.
        var asyncResult = Task.Factory.StartNew(s => this.PermissionsValidated(this, result), result);
        asyncResult.ContinueWith(async args =>
        {
          try
          {
            this.HasLocationPermission = await (args.AsyncState as TaskCompletionSource<bool>).Task;
          }
          catch (Exception)
          {
            this.HasLocationPermission = false;
          }

          // Location manager calls and listener registration are moved to the main thread.
          Device.BeginInvokeOnMainThread(async () =>
          {
            if (this.HasLocationPermission)
            {
              this.locationManager = (LocationManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.LocationService);

              var providers = this.locationManager.GetProviders(false);
              // GPS is preferred; listing providers with false includes disabled ones, so GPS
              // updates are requested even while it is switched off and start once it is enabled.
              if (providers.Any(p => p == LocationManager.GpsProvider))
              {
                if (this.locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                {
                  this.location = this.locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                  this.AreLocationServicesEnabled = true;
                }

                // Updates are requested at least every millisecond and on every 0.1 metre of
                // movement.
                this.locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 1, 0.1f, this);
              }
              else
              {
                // Without GPS, the first listed provider is used, and only if it is enabled.
                this.GpsNotDetected?.Invoke(this, System.EventArgs.Empty);
                var provider = providers.FirstOrDefault();
                if (provider != null && this.locationManager.IsProviderEnabled(provider))
                {
                  this.location = this.locationManager.GetLastKnownLocation(provider);
                  this.AreLocationServicesEnabled = true;
                  this.locationManager.RequestLocationUpdates(provider, 1, 0.1f, this);
                }
              }
            }
            else
            {
              this.AuthorizationDenied?.Invoke(this, System.EventArgs.Empty);
            }

            // Raised on every path, including denial, so listeners can read the current, possibly
            // null, location.
            this.LocationChanged?.Invoke(this, System.EventArgs.Empty);
          });
        });
        // EndInvoke blocks until the handler returns, which here is its first await, not the end
        // of the permission check.
        asyncResult.Wait();
      }
      catch (ArgumentException)
      {
      }
    }

    /// <summary>
    /// Stop the location services monitor.
    /// </summary>
    public void Stop()
    {
      this.locationManager?.RemoveUpdates(this);
    }

    /// <summary>
    /// Gets the location.
    /// </summary>
    /// <returns>The location.</returns>
    public ICoordinate GetLocation()
    {
      // Null until a last known location or a first update has arrived.
      if (this.location == null)
      {
        return null;
      }

      return new Coordinate
      {
          Altitude = this.location.Altitude,
          Latitude = this.location.Latitude,
          Longitude = this.location.Longitude,
      };
    }

    /// <summary>
    /// Raises the permissions validated event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private async void OnPermissionsValidated(object sender, TaskCompletionSource<bool> e)
    {
      try
      {
        // The denied list is worked out from the permission attributes on Start, so the attribute
        // there decides what is asked for.
        var permissions = await VelroDexApplication.GetDeniedPermissions(this.GetType(), nameof(this.Start));
        // Location counts as granted only when no permission was denied.
        e.SetResult(!permissions.Any());
      }
      catch (Exception ex)
      {
        e.SetException(ex);
      }
    }

    /// <summary>
    /// Raises the location changed event.
    /// </summary>
    /// <param name="location">Location.</param>
    public void OnLocationChanged(Location location)
    {
      this.location = location;
      this.LocationChanged?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Raises the provider disabled event.
    /// </summary>
    /// <param name="provider">Provider.</param>
    public void OnProviderDisabled(string provider)
    {
      if (provider == LocationManager.GpsProvider)
      {
        // Only the GPS provider changes the enabled state; other providers are ignored here.
        this.AreLocationServicesEnabled = false;
        this.LocationServicesDisabled?.Invoke(this, System.EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raises the provider enabled event.
    /// </summary>
    /// <param name="provider">Provider.</param>
    public void OnProviderEnabled(string provider)
    {
      if (provider == LocationManager.GpsProvider)
      {
        this.AreLocationServicesEnabled = true;
      }
    }

    /// <summary>
    /// Raises the status changed event.
    /// </summary>
    /// <param name="provider">Provider.</param>
    /// <param name="status">Status.</param>
    /// <param name="extras">Extras.</param>
    public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
    {
      if (provider == LocationManager.GpsProvider && status == Availability.OutOfService)
      {
        this.GpsSignalLost?.Invoke(this, System.EventArgs.Empty);
      }
    }
  }
}
