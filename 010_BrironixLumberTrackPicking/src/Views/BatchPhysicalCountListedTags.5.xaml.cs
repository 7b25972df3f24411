using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Picking.Helpers;
using Brironix.LumberTrack.Picking.Interfaces;
using Brironix.LumberTrack.Picking.Models;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
    }
}
