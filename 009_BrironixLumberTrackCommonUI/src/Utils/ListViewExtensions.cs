/*
 * Finds the position of a list view's selected item in its ItemsSource, returning -1 when there is
 * no source or no match.
 */
using Xamarin.Forms;
using System.Linq;

namespace Brironix.LumberTrack.Common.UI.Utils
{
   public static class ListViewExtensions
    {
        public static int GetSelectedItemIndex(this ListView listView)
        {
            var items = listView.ItemsSource;
            if (items == null)
                return -1;

            // A null SelectedItem is also looked up and gives -1 unless the source contains a null
            // entry.
            return items.Cast<object>().ToList().IndexOf(listView?.SelectedItem);
        }
    }
}
