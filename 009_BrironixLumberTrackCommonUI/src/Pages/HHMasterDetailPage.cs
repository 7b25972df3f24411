/*
 * Master-detail page preset with an empty page style, a fixed title, and a master pane split
 * beside detail in landscape.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public class HHMasterDetailPage : MasterDetailPage
    {
        public HHMasterDetailPage()
        {
            Style = new Style(typeof(MasterDetailPage));
            Title = "LumberTrack Tally";
            MasterBehavior = MasterBehavior.SplitOnLandscape;
        }
    }
}
