// Stand-in for Xamarin.Essentials (Connectivity, Geolocation, Launcher, Map, DeviceDisplay, DeviceInfo): the members VelroDex calls, answered by the device (stubs/Android).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> profiles) { NetworkAccess = access; ConnectionProfiles = profiles; }
        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }
    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None is reported here, from DeviceHost.Online; Xamarin.Essentials reads
        /// the platform's real network state.
        /// </summary>
        public static NetworkAccess NetworkAccess => DeviceHost.Online ? NetworkAccess.Internet : NetworkAccess.None;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => DeviceHost.Online ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        /// <summary>The device calls this when its network goes or comes back.</summary>
        public static void OnConnectivityChanged() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }

    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }
    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }
    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;
        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}, Altitude: {Altitude}";
    }
    public static class Geolocation
    {
        /// <summary>Where the device is; null while it has no fix.</summary>
        public static Location DeviceLocation { get; set; }
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(DeviceLocation);
        /// <summary>
        /// The request and token are ignored and DeviceLocation is returned; Xamarin.Essentials
        /// requests a fresh fix using the accuracy and timeout.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(DeviceLocation);
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken token) => Task.FromResult(DeviceLocation);
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri != null);
        public static Task OpenAsync(string uri) { DeviceHost.OpenedUris.Add(uri); return Task.CompletedTask; }
        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    public enum NavigationMode { None = 0, Default = 1, Bicycling = 2, Driving = 3, Transit = 4, Walking = 5 }
    public class MapLaunchOptions { public string Name { get; set; } public NavigationMode NavigationMode { get; set; } }
    public class Placemark
    {
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
        public Location Location { get; set; }
    }
    public static class Map
    {
        /// <summary>Opens the maps app at the address, as a geo: URI the device records.</summary>
        public static Task OpenAsync(Placemark placemark, MapLaunchOptions options = null)
            => Launcher.OpenAsync("geo:0,0?q=" + Uri.EscapeDataString(string.Join(" ", new[] { placemark.Thoroughfare, placemark.Locality, placemark.AdminArea, placemark.PostalCode, placemark.CountryName }).Trim())
                + (options?.NavigationMode > NavigationMode.None ? "&mode=" + options.NavigationMode.ToString().ToLowerInvariant() : ""));
        /// <summary>
        /// Options are ignored here, unlike Xamarin.Essentials.
        /// </summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options = null) => Launcher.OpenAsync($"geo:{location.Latitude},{location.Longitude}");
    }
    public static class PlacemarkExtensions
    {
        public static Task OpenMapsAsync(this Placemark placemark, MapLaunchOptions options) => Map.OpenAsync(placemark, options);
        public static Task OpenMapsAsync(this Placemark placemark) => Map.OpenAsync(placemark);
    }

    public enum DisplayOrientation { Unknown = 0, Portrait = 1, Landscape = 2 }
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation) { Width = width; Height = height; Density = density; Orientation = orientation; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
    }
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var m = Android.Content.Res.Resources.System.DisplayMetrics;
                return new DisplayInfo(m.WidthPixels, m.HeightPixels, m.Density, m.WidthPixels > m.HeightPixels ? DisplayOrientation.Landscape : DisplayOrientation.Portrait);
            }
        }
    }
    public static class DeviceInfo
    {
        /// <summary>
        /// Name gives the model here; Xamarin.Essentials on Android reads the device's user-set
        /// name first.
        /// </summary>
        public static string Name => Android.OS.Build.Model;
        public static string Model => Android.OS.Build.Model;
    }
}
