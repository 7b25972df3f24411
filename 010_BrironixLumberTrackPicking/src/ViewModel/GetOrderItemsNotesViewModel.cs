/*
 * Fetches the shipper notes for one line item of a sales order during construction. It keeps the
 * raw response in RootItemNotes and the first error message in ErrorMessage. OrderNum and
 * OrderItem call OnPropertyChanged only when their value actually changes. The constructor assigns
 * the order number, item and note type before blocking on GetItemNotesFromRequest, so those values
 * are in place when the request is built.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.OrderItemsNotes;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/Item/Notes")]
    public class GetOrderItemsNotesViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// This is a public field rather than a property, so assigning it raises no change
        /// notification.
        /// </summary>
        public RootOrderItemNotes RootItemNotes;

        private int ordernum;

        private int item;

        [QueryString("ordnum")]
        public int OrderNum
        {
            get => ordernum;
            set
            {
                // Skipping equal values avoids notifying listeners when nothing changed; starting
                // from 0, setting 5 twice raises one notification.
                if (ordernum != value)
                {
                    ordernum = value;
                    OnPropertyChanged(nameof(OrderNum));
                }
            }
        }

        [QueryString("notetype")]
        public string NoteType { get; set; }

        [QueryString("orditem")]
        public int OrderItem
        {
            get => item;
            set
            {
                if (item != value)
                {
                    item = value;
                    OnPropertyChanged(nameof(OrderItem));
                }
            }
        }

        public bool HasNotes { get; set; }

        public string ErrorMessage { get; set; }

        public GetOrderItemsNotesViewModel(int ordnum, int item)
        {
            // No handler can be attached to PropertyChanged yet during construction, so these
            // assignments notify nobody.
            OrderNum = ordnum;
            OrderItem = item;
            NoteType = "SHIPPER";
            // Blocks until the response arrives; an exception from the request surfaces here
            // wrapped in an AggregateException.
            RootItemNotes = GetItemNotesFromRequest().Result;

            // Only the first error's message is kept; with no errors ErrorMessage stays null.
            if (RootItemNotes?.errors.Count > 0)
            {
                ErrorMessage = RootItemNotes.errors[0]._errorMsg;
            }

        }

        protected async Task<RootOrderItemNotes> GetItemNotesFromRequest()
        {
            return await Task.Run(async () =>
            {
                var rootItemNotes = new RootOrderItemNotes();
                using var httpRequest = new HttpRequest(Uri);
                rootItemNotes = await httpRequest.GetAsync<RootOrderItemNotes>();

                return rootItemNotes;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            // The null-conditional invoke skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

    }
}
