using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    // Control template of the status-bar pages: a stack that presents the page content.
    public class HHFooterStatusBar : StackLayout
    {
        // The bar under the content that footer templates (PFooter) fill.
        protected StackLayout footer = new StackLayout();

        public HHFooterStatusBar()
        {
            Children.Add(new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand });
            Children.Add(footer);
        }
    }
}
