using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class ViewModelNavigation
    {
        // Opens the quick-transfer page on the detail stack and reports its creating/created events to the caller.
        public async Task CreateQuickTransferAndNavigate(Session session, Action<object, string> onCreating, Action<object, string> onCreated)
        {
            var quickTransfer = new CreateQuickTransfer();
            quickTransfer.TransferCreating += (s, e) => onCreating(s, e);
            quickTransfer.TransferCreated += (s, e) => onCreated(s, e);
            var shell = (MasterDetailPage)Application.Current.MainPage;
            await shell.Detail.Navigation.PushAsync(quickTransfer);
        }
    }
}
