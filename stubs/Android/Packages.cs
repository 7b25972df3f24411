// Stand-in for Mono.Android's PackageManager.GetLaunchIntentForPackage that 002's BaseActivity calls: no other app is installed on this device.
namespace Android.Content.PM
{
    public partial class PackageManager { public Intent GetLaunchIntentForPackage(string packageName) => null; }
}
