/*
 * A plain data holder that pairs a Code string with a Seq string; it has no behavior.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public class SequenceValue
    {
        public string Code { get; set; }
        public string Seq { get; set; }
    }
}
