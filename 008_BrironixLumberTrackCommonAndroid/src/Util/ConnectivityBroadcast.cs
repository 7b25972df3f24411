/*
 * A manifest-registered broadcast receiver that copies connectivity changes into the session's
 * IsWifiConnected flag. For each CONNECTIVITY_CHANGE intent it reads the active network from
 * ConnectivityManager and clears firstTime. It then tries to start a service with the same intent
 * and sets the flag. Any exception is swallowed, so a failure leaves the flag unchanged.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Net;

using System;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Android.Data;
using Mono.Data.Sqlite;
using System.Net.NetworkInformation;

namespace Brironix.LumberTrack.Common.Android.Util
{
    [BroadcastReceiver(Enabled = true, Exported = true, DirectBootAware = true)]
    [IntentFilter(new string[] { "android.net.conn.CONNECTIVITY_CHANGE" })]
    public class ConnectivityBroadcast : BroadcastReceiver
    {

        protected bool connected;

        public static bool firstTime = true;

        public static Context context;

        public ConnectivityBroadcast()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Returns early when the Forms application is not running, since the session is
                // reached through Application.Current.
                if (context == null && intent == null || Xamarin.Forms.Application.Current == null)
                {
                    return;
                }

                if (intent == null || intent.Action != "android.net.conn.CONNECTIVITY_CHANGE")
                {
                    return;
                }

                ConnectivityManager connectivity =
                                (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                NetworkInfo currentNetworkInfo = connectivity.ActiveNetworkInfo;

                ISession session = ((ILumberTrackApp)Xamarin.Forms.Application.Current).Session;

                firstTime = false;
                // Tries to start a service with the broadcast intent; a refusal is ignored, so the
                // session update below still runs.
                try
                {
                    context.StartService(intent);
                }
                catch (Exception)
                {
                }

                // Outcome by case: a connected network gives true, no active network gives false,
                // and an active but unconnected network also gives true.
                if (currentNetworkInfo != null && currentNetworkInfo.IsConnected)
                {
                    session.IsWifiConnected = true;
                    return;
                }

                if (currentNetworkInfo == null)
                {
                    session.IsWifiConnected = false;
                    return;
                }
                else
                {
                    session.IsWifiConnected = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }
    }
}
