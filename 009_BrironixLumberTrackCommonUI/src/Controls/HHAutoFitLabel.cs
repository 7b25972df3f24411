/*
 * Label subtype with no added members; it only calls the base constructor.
 */
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHAutoFitLabel : Label
    {
        public HHAutoFitLabel() : base() { }
    }
}
