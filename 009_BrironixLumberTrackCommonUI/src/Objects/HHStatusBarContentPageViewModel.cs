/*
 * Gives a content page a control template built from HHFooterStatusBar, created in the
 * constructor; subclasses may replace it through the protected setter.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Objects
{
	public class HHStatusBarContentPageViewModel : BaseViewModel
    {
        public ControlTemplate Template { get; protected set; }

		public HHStatusBarContentPageViewModel()
        {
            Template = new ControlTemplate(typeof (Controls.HHFooterStatusBar));
        }
    }
}
