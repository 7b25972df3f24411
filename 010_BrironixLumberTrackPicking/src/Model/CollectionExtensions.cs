using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brironix.LumberTrack.Picking.Model
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    collection.Add(item);
                }
            }
        }

        /// <summary>
        /// Keeps the first occurrence of each item, in order, using Contains equality. This is
        /// O(n²). A null or empty input gives an empty collection, never null.
        /// </summary>
        public static ICollection<TItem> Distinct<TItem>(this ICollection<TItem> collection)
        {
            var result = new Collection<TItem>();

            if (collection != null && collection.Count() > 0)
            {
                foreach(var item in collection)
                {
                    if (!result.Contains(item))
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }
    }
}
