/*
 * Shapes order header notes for posting: the root wraps Notes, whose Note list serializes as
 * {"Notes":{"Note":[...]}}, each entry carrying its own ordnum.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderHeaderNotes
{
    public class Note
    {
        public string noteType { get; set; }
        public int notePage { get; set; }
        public string comments { get; set; }
        public int ordnum { get; set; }
    }

    public class Notes
    {
        public List<Note> Note { get; set; }
    }

    public class RootOrderHeaderNotePostData
    {
        public Notes Notes { get; set; }
    }
}
