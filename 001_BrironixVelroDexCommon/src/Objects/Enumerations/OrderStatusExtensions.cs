/*
 * Converts OrderStatus values to display names and back with two mirrored switch statements. Each
 * listed member maps to one exact string, and that string maps back to the same member. For
 * example, "Credit Control".ToOrderStatus() yields CreditControl, and CreditControl.Name() yields
 * "Credit Control". Open is the only status whose name is an empty string. Any value outside the
 * listed cases throws NotSupportedException in either direction.
 */
using System;

namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public static class OrderStatusExtensions
    {
        /// <summary>
        /// A member added to OrderStatus without a case here throws NotSupportedException instead
        /// of returning a fallback name.
        /// </summary>
        public static string Name(this OrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case OrderStatus.Saved:
                    return "Saved";
                case OrderStatus.Parked:
                    return "Parked";
                case OrderStatus.CreditControl:
                    return "Credit Control";
                case OrderStatus.AwaitingStock:
                    return "Awaiting Stock";
                case OrderStatus.AwaitingPicking:
                    return "Awaiting Picking";
                case OrderStatus.AwaitingPickingConfirmation:
                    return "Awaiting Picking Confirmation";
                case OrderStatus.AwaitingDelivery:
                    return "Awaiting Delivery";
                case OrderStatus.AwaitingInvoicing:
                    return "Awaiting Invoicing";
                case OrderStatus.Invoiced:
                    return "Invoiced";
                case OrderStatus.TransferToBeSent:
                    // The text has no space between "Be" and "Sent". ToOrderStatus uses the same
                    // spelling, so changing one side alone breaks the round trip for
                    // TransferToBeSent.
                    return "Transfer To BeSent";
                case OrderStatus.TransferToBeReceived:
                    return "Transfer To Be Received";
                case OrderStatus.TransferComplete:
                    return "Transfer Complete";
                case OrderStatus.CallOffComplete:
                    return "Call Off Complete";
                case OrderStatus.CallOffOpen:
                    return "Call Off Open";
                case OrderStatus.Open:
                    // Open has no visible name; the empty string is also what ToOrderStatus reads
                    // back as Open.
                    return "";
                case OrderStatus.QuoteAccepted:
                    return "Quote Accepted";
                case OrderStatus.QuoteRejected:
                    return "Quote Rejected";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "saved", or "Saved " with a trailing space,
        /// throws. A null string matches no case and also throws NotSupportedException.
        /// </summary>
        public static OrderStatus ToOrderStatus(this string orderStatusName)
        {
            switch (orderStatusName)
            {
                case "Saved":
                    return OrderStatus.Saved;
                case "Parked":
                    return OrderStatus.Parked;
                case "Credit Control":
                    return OrderStatus.CreditControl;
                case "Awaiting Stock":
                    return OrderStatus.AwaitingStock;
                case "Awaiting Picking":
                    return OrderStatus.AwaitingPicking;
                case "Awaiting Picking Confirmation":
                    return OrderStatus.AwaitingPickingConfirmation;
                case "Awaiting Delivery":
                    return OrderStatus.AwaitingDelivery;
                case "Awaiting Invoicing":
                    return OrderStatus.AwaitingInvoicing;
                case "Invoiced":
                    return OrderStatus.Invoiced;
                case "Transfer To BeSent":
                    return OrderStatus.TransferToBeSent;
                case "Transfer To Be Received":
                    return OrderStatus.TransferToBeReceived;
                case "Transfer Complete":
                    return OrderStatus.TransferComplete;
                case "Call Off Complete":
                    return OrderStatus.CallOffComplete;
                case "Call Off Open":
                    return OrderStatus.CallOffOpen;
                // An empty string is the only input that yields Open, which keeps this method
                // symmetric with Name.
                case "":
                    return OrderStatus.Open;
                case "Quote Accepted":
                    return OrderStatus.QuoteAccepted;
                case "Quote Rejected":
                    return OrderStatus.QuoteRejected;
                default:
                    // Because this throws instead of returning a default, callers that parse
                    // stored or external text must validate it first or catch the exception.
                    throw new NotSupportedException();
            }
        }
    }
}
