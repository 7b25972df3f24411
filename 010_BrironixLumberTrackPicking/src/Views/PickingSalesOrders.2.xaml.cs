using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSalesOrders : HHStatusBarContentPage
    {
    }
}
