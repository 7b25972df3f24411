using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    // Control template of the status-bar pages: a stack that presents the page content.
    public class HHFooterStatusBar : StackLayout
    {
        public HHFooterStatusBar()
        {
            Children.Add(new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand });
        }
    }
}
