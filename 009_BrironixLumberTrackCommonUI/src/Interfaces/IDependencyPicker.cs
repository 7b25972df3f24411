/*
 * Asks a picker to refresh its item source on demand.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyPicker
    {
        void RefreshItemsSource();
    }
}
