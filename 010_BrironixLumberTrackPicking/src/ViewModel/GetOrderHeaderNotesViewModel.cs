/*
 * Fetches the shipper notes for one sales order while the view model is being constructed. It then
 * exposes the first returned error message, the note list and a fixed title. The constructor sets
 * the query values, blocks on GetHeaderNotes, and only then derives HeaderNotes and ErrorMessage
 * from the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.OrderHeaderNotes;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/Notes")]
    public class GetOrderHeaderNotesViewModel : BaseViewModel
    {
        public RootOrderHeaderNotes RootHeaderNotes { get; set; }

        public List<Note> HeaderNotes { get; set; }
        
        [QueryString("ordnum")]
        public int OrderNum { get; set; }

        [QueryString("notetype")]
        public string NoteType { get; set; }

        public string Title { get; set; }

        public bool HasNotes { get; set; }

        public string ErrorMessage { get; set; }

        public GetOrderHeaderNotesViewModel(int ordnum)
        {
            OrderNum = ordnum;
            // The note type is fixed to SHIPPER, and the caller supplies only the order number.
            NoteType = "SHIPPER";
            // Blocks until the request completes, so the fields below are set from the response; a
            // failure surfaces from Result as an AggregateException.
            RootHeaderNotes = GetHeaderNotes().Result;

            // The null-conditionals cover a null result or a response without errors or Notes.
            if (RootHeaderNotes?.errors?.Count > 0)
            {
                // Only the first error's message is kept.
                ErrorMessage = RootHeaderNotes.errors[0]._errorMsg;
            }

            // Reads Notes even when an error message was set; a missing Notes object yields an empty list.
            HeaderNotes = RootHeaderNotes?.Notes?.Note ?? new List<Note>();
            Title = "Order Notes";
        }

        protected async Task<RootOrderHeaderNotes> GetHeaderNotes()
        {
            return await Task.Run(async () =>
            {
                // This initial instance is replaced by the GetAsync result.
                var rootHeaderNotes = new RootOrderHeaderNotes();
                using var httpRequest = new HttpRequest(Uri);
                rootHeaderNotes = await httpRequest.GetAsync<RootOrderHeaderNotes>();

                return rootHeaderNotes;
            });
        }
    }
}
