/*
 * Uses the same {"Notes":{"Note":[...]}} nesting as the header notes and adds orditem to each
 * Note; these Note and Notes types are distinct from the header ones.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderItemNotes
{
    public class Note
    {
        public string noteType { get; set; }
        public int notePage { get; set; }
        public string comments { get; set; }
        public int orditem { get; set; }
        public int ordnum { get; set; }
    }

    public class Notes
    {
        public List<Note> Note { get; set; }
    }

    public class RootOrderItemNotePostData
    {
        public Notes Notes { get; set; }
    }
}
