// Stand-in for Android.Locations' LocationManager and ILocationListener: one GPS provider whose fix is the one given at the device (`location LAT LON`).
using System.Collections.Generic;
using Android.OS;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        static readonly List<ILocationListener> listeners = new List<ILocationListener>();
        static Location fix;

        /// <summary>The device reports a new fix (on the main thread): kept as the last known location and handed to the listeners.</summary>
        public static void Report(double latitude, double longitude)
        {
            fix = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude, Time = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
            foreach (var l in listeners.ToArray()) l.OnLocationChanged(fix);
        }

        public IList<string> GetProviders(bool enabledOnly) => new List<string> { GpsProvider };
        public bool IsProviderEnabled(string provider) => provider == GpsProvider;
        public Location GetLastKnownLocation(string provider) => provider == GpsProvider ? fix : null;
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { if (!listeners.Contains(listener)) listeners.Add(listener); }
        public void RemoveUpdates(ILocationListener listener) => listeners.Remove(listener);
    }
}
