/*
 * Declares an awaitable custom menu action whose page argument defaults to null.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IMenuItemCustomAction
    {
        Task DoCustomAction(Page page = null);
    }
}
