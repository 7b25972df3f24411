/*
 * Declares DependencyGetSettingsData as an empty class with no fields or methods, so it holds no
 * state and does nothing when created.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Android;
using Brironix.LumberTrack.Picking.Model;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Android.DependencyImpl
{
    public class DependencyGetSettingsData
    {
    }
}
