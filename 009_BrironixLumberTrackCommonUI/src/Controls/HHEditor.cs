using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHEditor : Editor
    {
        public HHEditor() : base()
        {
        }
    }
}
