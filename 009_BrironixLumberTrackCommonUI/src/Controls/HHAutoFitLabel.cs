using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHAutoFitLabel : Label
    {
        public HHAutoFitLabel() : base() { }
    }
}
