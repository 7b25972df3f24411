using Android.App;
using Android.OS;
using Brironix.VelroDex.Common.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Brironix.VelroDex.Delivery.Android
{
    /// <summary>The launcher: the splash starts MainActivity and the monitor service.</summary>
    [Activity(Label = "VelroDex Delivery", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : SplashBaseActivity<MainActivity> { }

    /// <summary>Runs DeliveryApp. Its base becomes BaseActivity (KeyboardActivity) once 002's renderers compile.</summary>
    [Activity(Label = "VelroDex Delivery")]
    public class MainActivity : FormsApplicationActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new DeliveryApp());
        }
    }
}
