// Stand-in for the scanner library's activity (brironix.velrodex.common.android.lib, a ZXing-derived jar not in the repo) that 008 starts by Intent.
using Android.App;

namespace Brironix.Velrodex.Common.Android.Lib
{
    [Activity(Name = "brironix.velrodex.common.android.lib.CaptureActivity")]
    public class CaptureActivity : Activity { }
}
