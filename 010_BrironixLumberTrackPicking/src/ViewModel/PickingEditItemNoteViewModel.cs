/*
 * Edits the comment text of an order item's notes and posts it to the item-notes endpoint named in
 * the Url attribute. The constructor copies four things from a GetOrderItemsNotesViewModel: the
 * first note's comments, the fetched note set, the order number and the item number. A view then
 * edits Comments and calls InsertNote. InsertNote builds one post entry per existing note, or a
 * single SHIPPER entry when there are none, and gives each entry the same edited Comments. It
 * stores the server reply in RootAddNote and the first error's text in ErrorMessage.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderItemNotes;
using Brironix.LumberTrack.Picking.Model.JSON.OrderItemsNotes;
using Brironix.LumberTrack.Picking.Model.JSON.OrderHeaderNotes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model;
using Note = Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderItemNotes.Note;
using Notes = Brironix.LumberTrack.Picking.Model.JSON.PostData.OrderItemNotes.Notes;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/Item/Notes")]
    public class PickingEditItemNoteViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Note set captured at construction; InsertNote iterates its Notes.Note list only when
        /// HasNotes is true.
        /// </summary>
        private RootOrderItemNotes itemNotes;
        private string comments;
        /// <summary>
        /// Rebuilt on every InsertNote call, so it holds the last payload sent.
        /// </summary>
        public RootOrderItemNotePostData itemNotesPostData;
        /// <summary>
        /// Raises PropertyChanged only when the text really changes, so assigning the same value
        /// again does not refresh bindings.
        /// </summary>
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

        private string title;

        public string Title
        {
            get => title;
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public int OrderNum { get; set; }
        public int OrderItem { get; set; }

        public string ErrorMessage { get; set; }
       
        public RootAddNote RootAddNote { get; set; }

        public PickingEditItemNoteViewModel(GetOrderItemsNotesViewModel notesItemModel)
        {
            // The null-conditional chain leaves Comments null when the notes root, its Notes, its
            // list or its first entry is missing.
            Comments = notesItemModel.RootItemNotes?.Notes?.Note?.FirstOrDefault()?.comments;
            Title = "Item Notes";
            itemNotes = notesItemModel.RootItemNotes;
            OrderNum = notesItemModel.OrderNum;
            OrderItem = notesItemModel.OrderItem;
        }

        public async Task InsertNote(bool HasNotes)
        {
            await Task.Run(async () =>
            {
                // Page 1 means each existing note's own page should be copied; 0 is the page used
                // for a brand-new note.
                int notePage = 0;
                if (HasNotes)
                {
                    notePage = 1;
                }
                itemNotesPostData = new RootOrderItemNotePostData();

                List<Note> noteList = new List<Note>();

                if (HasNotes)
                {
                    foreach (var note in itemNotes.Notes.Note)
                    {
                        // Once a note converts to page 0 this guard fails and every later note
                        // keeps 0; pages "2","0","3" post as 2, 0, 0.
                        if (notePage > 0)
                        {
                            notePage = Convert.ToInt32(note.notePage);
                        }

                        // Every existing note gets the same edited text; only type, page and item
                        // number come from the note itself.
                        noteList.Add(new Note
                        {
                            noteType = note.noteType,
                            notePage = notePage,
                            comments = this.Comments,
                            orditem = Convert.ToInt32(note.orditem),
                            ordnum = this.OrderNum
                        });
                    }
                }
                else
                {
                    // With no existing notes, a single SHIPPER note on page 0 is created for this
                    // order and item.
                    noteList.Add(new Note
                    {
                        noteType = "SHIPPER",
                        notePage = notePage,
                        comments = this.Comments,
                        orditem = this.OrderItem,
                        ordnum = this.OrderNum

                    });
                }

                itemNotesPostData.Notes = new Notes();
                itemNotesPostData.Notes.Note = noteList;
                string content = JsonConvert.SerializeObject(itemNotesPostData);

                using (HttpRequest request = new HttpRequest(Uri))
                {
                    RootAddNote = await request.PostAsync<RootAddNote>(content);
                }
                // Only the first error is kept, as its ToString text.
                if (RootAddNote.errors.Count > 0)
                {
                    ErrorMessage = RootAddNote.errors[0].ToString();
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
