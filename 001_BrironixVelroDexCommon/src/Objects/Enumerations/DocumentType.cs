/*
 * Maps document kinds to fixed numeric values, each real member carrying a Description text, while
 * the trailing aliases reuse existing values.
 */
using System;
using System.ComponentModel;

namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    [Obsolete("This enum is related to an specific function for VelroDex Delivery (this class should be moved there). Other case, use DocumentTypes (plural)")]
    public enum DocumentType
    {
        [Description("Undefined")]
        Undefined = 0,

        [Description("Interim Statement")]
        InterimStatement = 1,

        [Description("Statement")]
        Statement = 2,

        [Description("Statement Images")]
        StatementImages = 3,

        [Description("Sales Order")]
        Order = 4,

        [Description("Quote")]
        Quote = 5,

        [Description("Invoice")]
        Invoice = 6,

        [Description("Credit Note")]
        CreditNote = 7,

        [Description("Purchase Order")]
        PurchaseOrder = 8,

        [Description("Stock Transfer")]
        StockTransfer = 9,

        [Description("Works Order")]
        WorksOrder = 10,

        [Description("Customer Return")]
        CustomerReturn = 11,

        [Description("Supplier Return")]
        SupplierReturn = 12,

        [Description("Journey Manifest")]
        JourneyManifest = 13,

        [Description("External Document")]
        ExternalDocument = 14,

        /// <summary>
        /// PickingNote is 99, out of sequence, and DeliverySchedule is 15, continuing after
        /// ExternalDocument's 14, so values do not follow declaration order.
        /// </summary>
        [Description("Picking Note")]
        PickingNote = 99,
        [Description("Delivery Schedule")]
        DeliverySchedule = 15,

        [Description("Custom Document Type")]
        CustomDocumentType = 100,

        /// <summary>
        /// Aliases share their target's value, so SalesOrder, Orders and Order are all 4 and
        /// compare equal. They carry no Description attribute, and ToString on such a value may
        /// return any of the names that share it.
        /// </summary>
        SalesOrder = Order,
        Orders = Order,
        POrder = PurchaseOrder,
        Transfer = StockTransfer,
        WorkOrder = WorksOrder,
        Journey = JourneyManifest,
        MobileJourney = JourneyManifest,
        NamedExternalDocument = ExternalDocument,
    }
}
