/*
 * Edits the header notes of a sales order and posts them to the order-notes endpoint named in the
 * Url attribute. The constructor takes three things from a GetOrderHeaderNotesViewModel: the first
 * header note's comments, the note set and the order number. InsertNote sends one entry per
 * existing note, each with the edited Comments. When HasNotes is false it sends a single SHIPPER
 * entry on page 0 instead. It keeps the reply in RootAddNote, and when the reply has errors, the
 * first one is parsed as an Error and its message goes to ErrorMessage.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model.JSON.OrderHeaderNotes;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderHeaderNotes;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model;
using Note = Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderHeaderNotes.Note;
using Notes = Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderHeaderNotes.Notes;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/Notes")]
    public class PickingEditNoteViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Fetched header notes; InsertNote reads them only when HasNotes is true.
        /// </summary>
        private RootOrderHeaderNotes notes;
        private string comments;
        public string Comments
        {
            get => comments;
            set
            {
                if (comments != value)
                {
                    comments = value;
                    OnPropertyChanged(nameof(Comments));
                }
            }
        }

        public string Title { get; set; }
        public RootOrderHeaderNotePostData notesPostdata { get; set; }
        public int OrderNum { get; set; }

        public RootAddNote RootAddNote { get; set; }

        public string ErrorMessage { get; set; }

        public PickingEditNoteViewModel(GetOrderHeaderNotesViewModel notesModel)
        {
            // The starting text comes from HeaderNotes, while the set that is iterated comes from
            // RootHeaderNotes; a null anywhere in the chain leaves Comments null.
            Comments = notesModel.HeaderNotes?.FirstOrDefault()?.comments;
            Title = "Picking Order Notes";
            notes = notesModel.RootHeaderNotes;
            OrderNum = notesModel.OrderNum;
        }
        public async Task InsertNote(bool HasNotes)
        {
            await Task.Run(async () =>
            {
                // Starting at 1 lets the loop take each note's own page; starting at 0 gives the
                // new note page 0.
                int notePage = 0;
                if (HasNotes)
                {
                    notePage = 1;
                }
                notesPostdata = new RootOrderHeaderNotePostData();

                List<Note> noteList = new List<Note>();

                if (HasNotes)
                {
                    foreach (var note in notes.Notes.Note)
                    {
                        // A note whose page converts to 0 stops page copying for the rest of the
                        // loop; pages "1","0","2" post as 1, 0, 0.
                        if (notePage > 0)
                        {
                            notePage = Convert.ToInt32(note.notePage);
                        }

                        // Entries set only type, page, text and order number; no item number is
                        // sent.
                        noteList.Add(new Note
                        {
                            noteType = note.noteType,
                            notePage = notePage,
                            comments = this.Comments,
                            ordnum = this.OrderNum
                        });
                    }
                }
                else
                {
                    noteList.Add(new Note
                    {
                        noteType = "SHIPPER",
                        notePage = notePage,
                        comments = this.Comments,
                        ordnum = this.OrderNum

                    });
                }

                notesPostdata.Notes = new Notes();
                notesPostdata.Notes.Note = noteList;
                // Serialized with Newtonsoft defaults and posted as the request body.
                string content = JsonConvert.SerializeObject(notesPostdata);

                using (HttpRequest request = new HttpRequest(Uri))
                {
                    RootAddNote = await request.PostAsync<RootAddNote>(content);
                }
                if (RootAddNote.errors.Count > 0)
                {
                    var e = new Error();
                    // The first error entry is turned back into JSON text and parsed as an Error
                    // so that its _errorMsg field can be read.
                    e = JsonConvert.DeserializeObject<Error>(RootAddNote.errors[0].ToString());
                    ErrorMessage = e._errorMsg;
                }
            });
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
    }
}
