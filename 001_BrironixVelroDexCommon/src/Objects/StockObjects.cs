using System.Collections.Generic;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Objects
{
    public class Product
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
    }

    public class Supplier
    {
        public int SupplierID { get; set; }
        public string Name { get; set; }
    }

    public class ProductBarCode
    {
        public int ProductID { get; set; }
        public string BarCode { get; set; }
        /// <summary>
        /// Nullable, so a barcode row can carry no PerID at all.
        /// </summary>
        public int? PerID { get; set; }
    }

    /// <summary>
    /// A barcode of a product counted in a stock count.
    /// </summary>
    public class StockCountProductBarCode : ProductBarCode
    {
        public int StockCountID { get; set; }
        /// <summary>
        /// The Per object sits beside the inherited PerID, and nothing here keeps the two in step,
        /// so a change to one does not update the other.
        /// </summary>
        public Per Per { get; set; }
    }

    public class LabelRequest
    {
        public int ProductID { get; set; }
        public int Quantity { get; set; }
    }

    public class StockCountHeader
    {
        public int StockCountID { get; set; }
        public int UseTickets { get; set; }

        /// <summary>
        /// The cast does not check its input, so a UseTickets int that UseTicketsType does not
        /// define comes back as an undefined enum value rather than an error.
        /// </summary>
        public UseTicketsType GetUseTickets() => (UseTicketsType)UseTickets;
    }

    public class StockCountData
    {
        public int StockCountID { get; set; }
        public int ProductID { get; set; }
    }

    public class StockCountDataWithHeader : StockCountHeader
    {
        /// <summary>
        /// A single data row; its own StockCountID is separate from the inherited header
        /// StockCountID.
        /// </summary>
        public StockCountData Data { get; set; }
    }

    public class StockCountImportParameters { }

    public class StockCountImportCriteria { }

    public class StockCountProductGroupNode
    {
        /// <summary>
        /// Builds a tree of any depth. Children is null until it is set, so a walk over the tree
        /// must check for null.
        /// </summary>
        public List<StockCountProductGroupNode> Children { get; set; }
    }

    public class PackReference
    {
        public int PackID { get; set; }
        public string PackRef { get; set; }
    }

    public class StockReceiptHeader
    {
        public int StockReceiptID { get; set; }
    }

    public class StockReceiptWithLines : StockReceiptHeader { }

    public class StockReceiptCreationResult
    {
        public int StockReceiptID { get; set; }
    }

    public class StockTransfer
    {
        public int StockTransferID { get; set; }
    }

    public class StockTransferWithLines : StockTransfer { }

    public class PurchaseOrderWithLines
    {
        public int PurchaseOrderID { get; set; }
    }
}
