/*
 * Binds any sequence to a Xamarin.Forms ListView by first copying it into a new
 * ObservableCollection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Model
{
    public static class ListViewExtensions
    {
        public static void AssignList<T>(this ListView listView, IEnumerable<T> items)
        {
            // The copy is a fresh collection, so changes made later to the source sequence do not
            // reach the list view, while changes made to the bound collection do.
            ObservableCollection<T> list = new ObservableCollection<T>();
            list.AddRange(items);
            listView.ItemsSource = list;
        }
    }
}
