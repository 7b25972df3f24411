/*
 * Declares access to the NavigationPage, MasterDetailPage and current detail page. It also has
 * push and pop calls on master-detail navigation that take an animation flag.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface ITargetPlatformHelper
    {
        NavigationPage NavigationPage { get; }

        MasterDetailPage MasterDetailPage { get; }

        Page CurrentDetail { get; }

        Task PushOnMasterDetailNavigation(Page page, Page pushedPage, bool animated);

        Task PopOnMasterDetailNavigation(Page page, bool animated);
    }
}
