/*
 * Base splash activity that, each time it resumes, starts the activity given as T and the
 * MonitorService. It requests sensor-driven portrait when created and fixed portrait when resumed,
 * before calling the base methods.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Brironix.VelroDex.Common.Android
{
    public class SplashBaseActivity<T> : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.RequestedOrientation = ScreenOrientation.SensorPortrait;
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            this.RequestedOrientation = ScreenOrientation.Portrait;
            base.OnResume();
            StartActivity(typeof(T));

            Intent monitorServiceIntent = new Intent(this, typeof(MonitorService));

            this.StartService(monitorServiceIntent);
        }
    }
}
