/*
 * Holds the data for order item notes. RootOrderItemNotes adds a Notes wrapper to ResultBase. Each
 * Note carries date, user, type, page and comments, plus ordnum and orditem fields that are typed
 * as double.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.OrderItemsNotes
{
    public class Note
    {
        public string noteDate { get; set; }
        public string noteUser { get; set; }
        public string noteType { get; set; }
        public string noteTime { get; set; }
        public double notePage { get; set; }
        public string comments { get; set; }
        public double orditem { get; set; }
        public double ordnum { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
    }

    public class Notes
    {
        public List<Note> Note { get; set; }
    }

    public class RootOrderItemNotes : ResultBase
    {
        public Notes Notes { get; set; }
    }
}
