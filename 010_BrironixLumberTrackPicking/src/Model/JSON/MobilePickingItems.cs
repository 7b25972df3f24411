/*
 * Wraps an observable list of result1 picking rows, so bound views see items added or removed.
 */
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class MobilePickingItems
    {
        public ObservableCollection<result1> result1 { get; set; }
    }
}
