/*
 * Holds one line of a journey as the local store keeps it, with separate nullable fields for each
 * kind of document the line can stand for. GetDocumentType decides which kind the line is, and its
 * result drives both GetFinalAddress, which picks the matching address fields, and
 * CreateEmptyJourneyStopTransaction, which starts a transaction record for the line. A product
 * with the same JourneyLineID outranks the line's own number fields when the type is chosen, so
 * the products must be passed in for that rule to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// One document (drop or collection) on a journey, with the addresses of every kind of document it may be.
    /// </summary>
    public class MobileJourneyLine
    {
        /// <summary>
        /// The table key, and also the link GetDocumentType uses to find the line's products.
        /// </summary>
        [PrimaryKey]
        public int JourneyLineID { get; set; }
        public int JourneyID { get; set; }
        public int JourneyStopID { get; set; }
        public int StopNumber { get; set; }
        public int DropNumber { get; set; }
        public bool? DropIsCollection { get; set; }
        public bool IsDropped { get; set; }
        public int? BranchID { get; set; }
        public int? ToBranchID { get; set; }
        public string ToBranchName { get; set; }
        public int? OrderNumber { get; set; }
        /// <summary>
        /// The raw stored byte; GetSaleType casts it to the SaleType enum.
        /// </summary>
        public byte? SaleType { get; set; }
        public string CustomerName { get; set; }
        public string DeliveryAddress { get; set; }
        public double? DeliveryAddressLatitude { get; set; }
        public double? DeliveryAddressLongitude { get; set; }
        public string CustomerDeliveryAddress1 { get; set; }
        public string CustomerDeliveryCity { get; set; }
        public string CustomerDeliveryCounty { get; set; }
        public string CustomerDeliveryPostCode { get; set; }
        public int? CreditNoteNumber { get; set; }
        public string CreditNoteCustomerName { get; set; }
        public string CreditNoteAddress { get; set; }
        public double? CreditNoteAddressLatitude { get; set; }
        public double? CreditNoteAddressLongitude { get; set; }
        public int? DeliveryNoteNumber { get; set; }
        public string DeliveryNoteDeliveryCity { get; set; }
        public double? DeliveryNoteDeliveryAddressLatitude { get; set; }
        public double? DeliveryNoteDeliveryAddressLongitude { get; set; }
        public int? CustomerReturnNumber { get; set; }
        public string CustomerReturnCustomerName { get; set; }
        public string CollectionAddress { get; set; }
        public double? CollectionAddressLatitude { get; set; }
        public double? CollectionAddressLongitude { get; set; }
        public int? PickingNoteNumber { get; set; }
        public int? PurchaseOrderNumber { get; set; }
        public int? PurchaseOrderSupplierID { get; set; }
        public string PurchaseOrderSupplierName { get; set; }
        public string PurchaseOrderAddress { get; set; }
        public int? SupplierReturnNumber { get; set; }
        public string SupplierReturnSupplierName { get; set; }
        public string SupplierReturnAddress1 { get; set; }
        public string SupplierReturnCity { get; set; }
        public string SupplierReturnCounty { get; set; }
        public int? WorksOrderNumber { get; set; }
        public int? WorksOrderBranchID { get; set; }
        public string WorksOrderBranchName { get; set; }
        public int? WorksOrderProcessHeaderID { get; set; }
        public int? WorksOrderProcessWorksOrderNumber { get; set; }
        public string WorksOrderProcessSupplierName { get; set; }
        public string SupplierAddress { get; set; }
        public string SupplierAddressCity { get; set; }
        public string SupplierAddressCounty { get; set; }
        public string ExternalDocumentNumber { get; set; }
        public DateTime? EstimatedArrival { get; set; }
        public DateTime? ActualArrival { get; set; }
        public DateTime? ActualDeparture { get; set; }
        /// <summary>
        /// [Ignore] keeps these two out of the table. They read and write ActualArrival and
        /// ActualDeparture directly, so each pair of names always shows the same value.
        /// </summary>
        [Ignore]
        public DateTime? ActualArrivalForLocalDB { get => ActualArrival; set => ActualArrival = value; }
        [Ignore]
        public DateTime? ActualDepartureForLocalDB { get => ActualDeparture; set => ActualDeparture = value; }
        public int? DriveTime { get; set; }
        public int? UnloadTime { get; set; }
        public int? DelayTime { get; set; }

        /// <summary>
        /// A null SaleType becomes (SaleType)0. A byte with no named member casts through as an
        /// unnamed enum value.
        /// </summary>
        public SaleType GetSaleType() => (SaleType)(SaleType ?? 0);

        /// <summary>
        /// The type of the line's drop product, else the first document number the line carries.
        /// </summary>
        public DocumentTypes GetDocumentType(IEnumerable<MobileJourneyProduct> products)
        {
            // A null products argument is allowed: the ?. leaves product null, and the number
            // fields decide instead. Only the first product on this line counts, even if later
            // ones carry another type.
            var product = products?.FirstOrDefault(p => p.JourneyLineID == JourneyLineID);
            // The product's int DocumentType is cast straight to DocumentTypes, with no check that
            // it is a defined member.
            if (product?.DocumentType != null)
                return (DocumentTypes)product.DocumentType.Value;
            // The checks run in a fixed order and the first number above zero wins: a line with
            // OrderNumber 12 and CreditNoteNumber 5 is a SalesOrder. A null number compares false
            // with > 0, so null and 0 both fall through.
            if (OrderNumber > 0) return DocumentTypes.SalesOrder;
            if (CreditNoteNumber > 0) return DocumentTypes.CreditNote;
            if (DeliveryNoteNumber > 0) return DocumentTypes.DeliveryNote;
            if (CustomerReturnNumber > 0) return DocumentTypes.CustomerReturn;
            if (PickingNoteNumber > 0) return DocumentTypes.PickingNote;
            if (PurchaseOrderNumber > 0) return DocumentTypes.PurchaseOrder;
            if (SupplierReturnNumber > 0) return DocumentTypes.SupplierReturn;
            if (WorksOrderNumber > 0) return DocumentTypes.WorksOrder;
            // This one counts whenever it is not null, even at 0, unlike the number checks above.
            if (WorksOrderProcessHeaderID != null) return DocumentTypes.WorksOrderProcessHeader;
            if (!string.IsNullOrEmpty(ExternalDocumentNumber)) return DocumentTypes.ExternalDocument;
            // With nothing else set, a ToBranchID marks a branch transfer, and a line with no
            // document data at all is reported as a SalesOrder.
            return ToBranchID != null ? DocumentTypes.Branch : DocumentTypes.SalesOrder;
        }

        /// <summary>
        /// The address the line's document goes to, as one string.
        /// </summary>
        public string GetFinalAddress(DocumentTypes documentType)
        {
            // Types without their own case, such as SalesOrder, WorksOrder, ExternalDocument and
            // Branch, fall to DeliveryAddress.
            switch (documentType)
            {
                case DocumentTypes.PickingNote:
                    // Null and empty parts are dropped before joining. For example, address "High
                    // St", no city, county "Kent" and post code "AB1" gives "High St, Kent, AB1";
                    // with all four empty the result is an empty string, not null.
                    return string.Join(", ", new[] { CustomerDeliveryAddress1, CustomerDeliveryCity, CustomerDeliveryCounty, CustomerDeliveryPostCode }.Where(s => !string.IsNullOrEmpty(s)));
                case DocumentTypes.CreditNote:
                    // The single-field cases return the stored value as it is, so unlike the
                    // joined cases they can return null.
                    return CreditNoteAddress;
                case DocumentTypes.CustomerReturn:
                    return CollectionAddress;
                case DocumentTypes.PurchaseOrder:
                    return PurchaseOrderAddress;
                case DocumentTypes.SupplierReturn:
                    return string.Join(", ", new[] { SupplierReturnAddress1, SupplierReturnCity, SupplierReturnCounty }.Where(s => !string.IsNullOrEmpty(s)));
                case DocumentTypes.WorksOrderProcessHeader:
                    return string.Join(", ", new[] { SupplierAddress, SupplierAddressCity, SupplierAddressCounty }.Where(s => !string.IsNullOrEmpty(s)));
                case DocumentTypes.DeliveryNote:
                    // Uses the general DeliveryAddress together with the delivery note's own city
                    // field.
                    return string.Join(", ", new[] { DeliveryAddress, DeliveryNoteDeliveryCity }.Where(s => !string.IsNullOrEmpty(s)));
                default:
                    return DeliveryAddress;
            }
        }

        public MobileJourneyStopTransaction CreateEmptyJourneyStopTransaction(DocumentTypes documentType)
        {
            // Only the three IDs and TransactionType are set. TransactionType is the type's
            // description text, which MobileJourneyStopTransaction.GetTransactionType matches back
            // to the enum. DocumentNumber stays null and IsEnabled keeps its default of true.
            return new MobileJourneyStopTransaction
            {
                JourneyID = JourneyID,
                JourneyLineID = JourneyLineID,
                JourneyStopID = JourneyStopID,
                TransactionType = documentType.GetDescription()
            };
        }
    }
}
