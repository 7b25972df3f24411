/*
 * Shows the journey's route in a web view, using a maps directions URL made of the device's
 * position followed by each stop in stop-number order. The page is built through CreatePageAsync,
 * which gets a location first and then sets the URL on the main thread. Static helpers apply the
 * same URL and address rules to a single stop.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JourneyMapPage : VelroDexContentPageWithStatusBar
	{
		private const string BASE_URL = "https://www.google.com/maps/dir/"; 

		public static async Task<JourneyMapPage> CreatePageAsync(MobileJourneyHeader header)
		{
			var page = new JourneyMapPage();
			var location = await GetLocationAsync();

			page.SetLocation(header, location);
			return page;
		}

		private void SetLocation(MobileJourneyHeader header, Location location)
		{
			Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				var url = GetURL(location, header);
				
				webView.Source = url;

				webView.Navigating += async (s, e) =>								
				{
					// Any navigation to a different address is followed. The first one also opens
					// the route URL through the launcher.
					if (string.Compare(e.Url, url) != 0)
                    {
						if (launchApp)
                        {
							await Launcher.OpenAsync(url);
							launchApp = false;
						}

						// The captured url is updated before setting the Source, so the Navigating
						// event raised for e.Url compares equal and does not loop.
						url = e.Url;

						webView.Source = e.Url;						
					}
				};				
				
				webView.Navigated += (s, e) => { };
            });
		}

        /// <summary>
        /// Cleared once the first launcher call returns, so later navigations stay inside the web
        /// view.
        /// </summary>
        private bool launchApp = true;

		private JourneyMapPage()
		{
			InitializeComponent();
			
			backButton.Clicked += OnBackClicked;

			Title = "Map";
		}
		
		private async void OnBackClicked(object sender, EventArgs e)
		{
			await PopOnNavigation(true);
		}

		private static string GetURL(Location location, MobileJourneyHeader header)
		{
			var stops = header.GetTrip()?.OrderBy(s => s.StopNumber).ToList();
			return GetURL(location, stops);
		}

		private static string GetURL(Location location, List<MobileJourneyStop> stops)
		{
			bool useCoordinates = DeliveryApp.Instance.PassAddressCoordinatesForInternetMapping;
			// Uses "lat,long" when coordinate mode is on and the stop has a non-zero longitude.
			// Otherwise it uses the address with newlines turned into spaces, trimmed and
			// URL-encoded. InvariantCulture keeps the decimal point a dot.
			var locations = (stops ?? new List<MobileJourneyStop>()).Select(s => useCoordinates && s.Longitude != null && s.Longitude != 0 ? String.Format(CultureInfo.InvariantCulture, "{0},{1}", s.Latitude, s.Longitude) : WebUtility.UrlEncode(s.Address?.Replace(Environment.NewLine, " ").Trim()));
			var destinations = string.Join("/", locations);
			
			// Builds current position (empty when unknown) then each stop as path segments, e.g. BASE_URL +
			// "51.5,-0.1/52.0,-1.2/1+High+St".
			var origin = location == null ? string.Empty : String.Format(CultureInfo.InvariantCulture, "{0},{1}", location.Latitude, location.Longitude);
			var result = $"{BASE_URL}{origin}/{destinations}";

			return result;
		}

		public static Placemark GetStopAddress(MobileJourneyStop stop)
        {
			// Same coordinate rule as GetURL, but the address goes into Thoroughfare unencoded.
			bool useCoordinates = DeliveryApp.Instance.PassAddressCoordinatesForInternetMapping && stop.Longitude != null && stop.Longitude != 0;

			return new Placemark { Thoroughfare = useCoordinates ? String.Format(CultureInfo.InvariantCulture, "{0},{1}", stop.Latitude, stop.Longitude) : stop.Address };
		}

		public static async Task<string> GetStopURL(MobileJourneyStop stop)
		{			
			var location = await GetLocationAsync();
			return GetURL(location, new List<MobileJourneyStop>() { stop });
		}

		public static Task<Location> GetLocationAsync()
		{
			var completionSource = new TaskCompletionSource<Location>();

			// Task.Run unwraps the inner completion task, so callers await the location itself. A
			// cached fix is preferred, and a medium-accuracy fix with a three-second timeout is
			// requested only if none is cached. Failures surface from the returned task, and a
			// null location leaves the URL origin empty.
			return Task.Run(() =>
			{
				// this function for getting the location needs to run on the main thread
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						var location = await Geolocation.GetLastKnownLocationAsync();
						if (location == null)
						{
							location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(3)));
						}

						completionSource.SetResult(location);
					}
					catch (Exception ex)
					{
						completionSource.SetException(ex);
					}
				});

				return completionSource.Task;
			});
		}
	}
}
