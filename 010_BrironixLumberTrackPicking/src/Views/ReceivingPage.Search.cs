using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class ReceivingPage : HHStatusBarContentPage
    {
        // Opens the advanced search page; true once the user has searched there, false when it is left without a search.
        private async Task<bool> ShowAdvancedSearchWindow()
        {
            var done = new TaskCompletionSource<bool>();
            var view = new ReceivingAdvancedSearchPage(this.filterModel, this.receiptModel);
            view.Searched += (s, e) => done.TrySetResult(true);
            view.Disappearing += (s, e) => done.TrySetResult(false);
            await Navigation.PushAsync(view);
            return await done.Task;
        }
    }
}
