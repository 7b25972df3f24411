using System.Collections.Generic;

using Xamarin.Forms;
using Brironix.LumberTrack.Common.Exceptions;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;

namespace Brironix.LumberTrack.Picking.Model
{
    /// <summary>
    /// A list keyed for grouped list views. Items are copied once, when the grouping is
    /// constructed.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adding to Items directly skips the per-item CollectionChanged events during
            // construction. A null items argument throws.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
