/*
 * SplashActivity is the launcher and is kept out of the back stack. MainActivity sets up
 * Xamarin.Forms, loads DeliveryApp and passes every activity result on to the camera service.
 */
using Android.App;
using Android.OS;
using Brironix.VelroDex.Common.Android;
using Brironix.VelroDex.Common.Android.DependencyServiceImpl;
using Xamarin.Forms;

namespace Brironix.VelroDex.Delivery.Android
{
    /// <summary>The launcher: the splash starts MainActivity and the monitor service.</summary>
    [Activity(Label = "VelroDex Delivery", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : SplashBaseActivity<MainActivity> { }

    /// <summary>Runs DeliveryApp on the VelroDex activity base (BaseActivity, a KeyboardActivity).</summary>
    [Activity(Label = "VelroDex Delivery")]
    public class MainActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Forms must be initialised before LoadApplication, because the DeliveryApp
            // constructor already builds pages and resources.
            Forms.Init(this, savedInstanceState);
            LoadApplication(new DeliveryApp());
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The camera service sees every request code, after the base handling.
            DependencyDeviceCameraImpl.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
