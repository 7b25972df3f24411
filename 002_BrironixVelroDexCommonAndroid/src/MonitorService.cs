namespace Brironix.VelroDex.Common.Android
{
  using global::Android.App;
  using global::Android.Content;
  using global::Android.OS;
  using global::Android.Runtime;

  /// <summary>
  /// Represents the monitor service.
  /// </summary>
  [Service]
  public class MonitorService : Service
  {
    /// <summary>
    /// On the bind event.
    /// </summary>
    /// <param name="intent">Intent.</param>
    public override IBinder OnBind(Intent intent)
    {
      // Returning null means the service does not support binding.
      return null;
    }

    /// <summary>
    /// On the start command event.
    /// </summary>
    /// <param name="intent">Intent.</param>
    /// <param name="flags">Flags.</param>
    /// <param name="startId">Start identifier.</param>
    [return: GeneratedEnum]
    public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
    {
      // NotSticky means the system will not recreate the service after killing it.
      return StartCommandResult.NotSticky;
    }
  }
}
