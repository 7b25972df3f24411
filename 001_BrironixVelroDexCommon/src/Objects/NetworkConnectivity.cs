/*
 * Exposes the current network access state and connection profiles from Xamarin.Essentials, and
 * relays connectivity changes to this instance's subscribers.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Brironix.VelroDex.Common.Objects
{
    public class NetworkConnectivity
    {
        public static NetworkAccess NetworkState => Connectivity.NetworkAccess;

        public static IEnumerable<ConnectionProfile> NetworkProfiles => Connectivity.ConnectionProfiles;

        public NetworkConnectivity()
        {
            // Each instance adds its own handler to the static event, and the handler passes on
            // the original sender and arguments.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            NetworkStateChanged?.Invoke(sender, e);
        }

        public event EventHandler<ConnectivityChangedEventArgs> NetworkStateChanged;
    }
}
