/*
 * Receiving holds one received line as int numbers and a double quantity; RootSaveReceiving
 * carries the save result's transaction number, reference and a list of nested Error entries with
 * string message and number.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.PurchaseOrders
{
    public class Receiving
    {
        public int rcvNum { get; set; }
        public int rcvItem { get; set; }
        public int purItem { get; set; }
        public double rcvQty { get; set; }
    }

    public class RootSaveReceiving : ResultBase
    {
        public RootSaveReceiving ReceiptItem { get; set; }
        public List<Error> errors { get; set; }

        public int TrnNum { get; set; }
        public string TrnRef { get; set; }

        public class Error
        {
            public string _errorMsg { get; set; }
            public string _errorNum { get; set; }
        }
    }
}
