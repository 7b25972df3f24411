/*
 * Selects whether a note edit targets an order header or an order item.
 */
namespace Brironix.LumberTrack.Picking.ViewModel
{
    public enum EditNoteType
    {
        OrderHeader,
        OrderItem
    }
}
