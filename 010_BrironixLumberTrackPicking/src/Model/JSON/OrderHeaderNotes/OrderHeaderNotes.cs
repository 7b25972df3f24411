/*
 * Holds the data for order header notes. RootOrderHeaderNotes wraps a Notes object whose Note list
 * carries each note's date, user, type, page, key and comment text. RootAddNote adds a transaction
 * reference and number to the ResultBase fields.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.OrderHeaderNotes
{
    public class Note
    {
        public string noteDate { get; set; }
        public string noteUser { get; set; }
        public string noteType { get; set; }
        public string noteTime { get; set; }
        public double notePage { get; set; }
        public string noteKey { get; set; }
        public string comments { get; set; }
        public string appArea { get; set; }
        public string defNoteKey { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
    }

    public class Notes
    {
        public List<Note> Note { get; set; }
    }

    public class RootAddNote : ResultBase
    {
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }

    public class RootOrderHeaderNotes : ResultBase
    {
        public Notes Notes { get; set; }
    }
}
