/*
 * Declares, for the portal SOAP client, the XML-mapped data types and each asynchronous
 * operation's completion delegate and event-argument class. Each data type is a partial class
 * tagged with the portal's XML namespace, so XmlSerializer reads and writes it under that
 * namespace, and another partial declaration can add members. Each XxxCompletedEventArgs keeps the
 * raw result array it is given on completion. Its Result property first calls
 * RaiseExceptionIfNecessary, which throws if the call failed or was cancelled, and only then casts
 * element 0 to the operation's return type. RequestStatement and PushTransferDataFile return
 * nothing, so their handlers take plain AsyncCompletedEventArgs.
 */
namespace Brironix.LumberTrack.Common.Android.PortalData {
    // PortalDataService's generated types, missing beside it: the names its code uses, as wsdl.exe emits them.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://webtrack.portal.example/", IsNullable=false)]
    public partial class WebTrackAuthenticationHeader : System.Web.Services.Protocols.SoapHeader { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class CreditNoteDetail { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class CreditNoteLine { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class CustomerPriceItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class CustomerSpecialPriceAtBranch { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class GridConfiguration { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class InvoiceRelease { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class InvoiceReservedDetails { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class OfferRequest { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PagingParameters { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PaymentInvoice { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchParameters { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfCodes { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfCreditNote { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfCustomer { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfCustomerPrice { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfCustomerSpecialPrice { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfInvoice { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfInvoiceReserved { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfOffer { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfOrd_Hdr { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfPayment { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfPro_Item { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfQuote { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfServiceItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfStatement { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class PortalSearchResultsOfTransactionHeader { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class Pro_Item_Detail { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class Pro_Type { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class ServiceItemDetail { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class SortParameters { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class StockTotal { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class TransactionDetail { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class TransactionItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.portal.example/")]
    public partial class WebTrackUser { }

    /// <summary>
    /// Handler signature for the invoice search's completion: sender is the object that raised it,
    /// and e carries the outcome and the result.
    /// </summary>
    public delegate void GetInvoicesCompletedEventHandler(object sender, GetInvoicesCompletedEventArgs e);

    public partial class GetInvoicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The values the call returned, in reply order; only element 0 is ever read. When the call
        /// failed it is never touched, because Result throws before reading it.
        /// </summary>
        private object[] results;
        /// <summary>
        /// Internal, so only code in this assembly builds these; exception, cancelled and userState
        /// go straight to AsyncCompletedEventArgs, which exposes them as Error, Cancelled and
        /// UserState.
        /// </summary>
        internal GetInvoicesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Throws TargetInvocationException wrapping Error if the call failed, or
        /// InvalidOperationException if it was cancelled; otherwise casts element 0, so a null
        /// element gives a null result.
        /// </summary>
        public PortalSearchResultsOfInvoice Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfInvoice)(this.results[0])); } }
    }

    /// <summary>
    /// Completion handler for the operation that returns all lines of an invoice in one array.
    /// </summary>
    public delegate void GetAllInvoiceLinesCompletedEventHandler(object sender, GetAllInvoiceLinesCompletedEventArgs e);

    public partial class GetAllInvoiceLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllInvoiceLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Element 0 is cast to InvoiceLine[]; a value of another type throws InvalidCastException,
        /// and a null element comes back as null, not as an empty array.
        /// </summary>
        public InvoiceLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((InvoiceLine[])(this.results[0])); } }
    }

    /// <summary>
    /// Separate handler from the all-lines one, although both deliver the same element type.
    /// </summary>
    public delegate void GetInvoiceLinesCompletedEventHandler(object sender, GetInvoiceLinesCompletedEventArgs e);

    public partial class GetInvoiceLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInvoiceLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Same steps and same InvoiceLine[] type as the all-lines result: the failure and
        /// cancellation check runs before the array is read.
        /// </summary>
        public InvoiceLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((InvoiceLine[])(this.results[0])); } }
    }

    public delegate void GetInvoiceDetailCompletedEventHandler(object sender, GetInvoiceDetailCompletedEventArgs e);

    public partial class GetInvoiceDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInvoiceDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// One InvoiceDetail object rather than an array; reading Result after a cancelled call
        /// throws InvalidOperationException instead of returning null.
        /// </summary>
        public InvoiceDetail Result { get { this.RaiseExceptionIfNecessary(); return ((InvoiceDetail)(this.results[0])); } }
    }

    public delegate void GetQuotesCompletedEventHandler(object sender, GetQuotesCompletedEventArgs e);

    public partial class GetQuotesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetQuotesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The quote search yields one PortalSearchResultsOfQuote object; reading it after a failed
        /// call rethrows Error wrapped in TargetInvocationException, so check Error before reading.
        /// </summary>
        public PortalSearchResultsOfQuote Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfQuote)(this.results[0])); } }
    }

    public delegate void GetAllQuoteLinesCompletedEventHandler(object sender, GetAllQuoteLinesCompletedEventArgs e);

    public partial class GetAllQuoteLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllQuoteLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// All quote lines arrive as one QuoteLine[] in element 0.
        /// </summary>
        public QuoteLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((QuoteLine[])(this.results[0])); } }
    }

    public delegate void GetQuoteLinesCompletedEventHandler(object sender, GetQuoteLinesCompletedEventArgs e);

    public partial class GetQuoteLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetQuoteLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Same QuoteLine[] cast as the all-lines variant, with the rethrow check first.
        /// </summary>
        public QuoteLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((QuoteLine[])(this.results[0])); } }
    }

    public delegate void GetQuoteDetailCompletedEventHandler(object sender, GetQuoteDetailCompletedEventArgs e);

    public partial class GetQuoteDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetQuoteDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// A single QuoteDetail; each read of Result repeats the check and the cast, since nothing
        /// is cached.
        /// </summary>
        public QuoteDetail Result { get { this.RaiseExceptionIfNecessary(); return ((QuoteDetail)(this.results[0])); } }
    }

    public delegate void GetStatementsCompletedEventHandler(object sender, GetStatementsCompletedEventArgs e);

    public partial class GetStatementsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetStatementsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfStatement from element 0, after the error and cancellation check.
        /// </summary>
        public PortalSearchResultsOfStatement Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfStatement)(this.results[0])); } }
    }

    public delegate void GetAllStatementLinesCompletedEventHandler(object sender, GetAllStatementLinesCompletedEventArgs e);

    public partial class GetAllStatementLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllStatementLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// StatementLine[] taken from element 0 of the reply values.
        /// </summary>
        public StatementLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((StatementLine[])(this.results[0])); } }
    }

    public delegate void GetStatementLinesCompletedEventHandler(object sender, GetStatementLinesCompletedEventArgs e);

    public partial class GetStatementLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetStatementLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Also StatementLine[]; the two statement-line operations share the element type but keep
        /// separate args classes and delegates.
        /// </summary>
        public StatementLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((StatementLine[])(this.results[0])); } }
    }

    /// <summary>
    /// RequestStatement returns nothing, so it has no args class of its own; handlers get plain
    /// AsyncCompletedEventArgs and must inspect Error and Cancelled themselves, as nothing rethrows
    /// them.
    /// </summary>
    public delegate void RequestStatementCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetOrdersCompletedEventHandler(object sender, GetOrdersCompletedEventArgs e);

    public partial class GetOrdersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetOrdersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Order search results come back as PortalSearchResultsOfOrd_Hdr, cast from element 0 once
        /// the check passes.
        /// </summary>
        public PortalSearchResultsOfOrd_Hdr Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfOrd_Hdr)(this.results[0])); } }
    }

    public delegate void GetAllOrderLinesCompletedEventHandler(object sender, GetAllOrderLinesCompletedEventArgs e);

    public partial class GetAllOrderLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllOrderLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Order lines arrive as Ord_Item[], cast from element 0 after the check.
        /// </summary>
        public Ord_Item[] Result { get { this.RaiseExceptionIfNecessary(); return ((Ord_Item[])(this.results[0])); } }
    }

    public delegate void GetOrderLinesCompletedEventHandler(object sender, GetOrderLinesCompletedEventArgs e);

    public partial class GetOrderLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetOrderLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Same Ord_Item[] result type as the all-order-lines operation.
        /// </summary>
        public Ord_Item[] Result { get { this.RaiseExceptionIfNecessary(); return ((Ord_Item[])(this.results[0])); } }
    }

    public delegate void GetOrderDetailCompletedEventHandler(object sender, GetOrderDetailCompletedEventArgs e);

    public partial class GetOrderDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetOrderDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// A single OrderDetail; a null element gives null, since casting a null reference
        /// succeeds.
        /// </summary>
        public OrderDetail Result { get { this.RaiseExceptionIfNecessary(); return ((OrderDetail)(this.results[0])); } }
    }

    /// <summary>
    /// Completion handler for the transaction search; its args differ from the invoice and order
    /// ones only in result type.
    /// </summary>
    public delegate void GetQuickPOSearchTransactionsCompletedEventHandler(object sender, GetQuickPOSearchTransactionsCompletedEventArgs e);

    public partial class GetQuickPOSearchTransactionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetQuickPOSearchTransactionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// One PortalSearchResultsOfTransactionHeader from element 0.
        /// </summary>
        public PortalSearchResultsOfTransactionHeader Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfTransactionHeader)(this.results[0])); } }
    }

    public delegate void GetAllQuickPOSearchTransactionLinesCompletedEventHandler(object sender, GetAllQuickPOSearchTransactionLinesCompletedEventArgs e);

    public partial class GetAllQuickPOSearchTransactionLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllQuickPOSearchTransactionLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// TransactionItem[] from element 0, read only once the call is known to have neither
        /// failed nor been cancelled.
        /// </summary>
        public TransactionItem[] Result { get { this.RaiseExceptionIfNecessary(); return ((TransactionItem[])(this.results[0])); } }
    }

    public delegate void GetQuickPOSearchTransactionDetailCompletedEventHandler(object sender, GetQuickPOSearchTransactionDetailCompletedEventArgs e);

    public partial class GetQuickPOSearchTransactionDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetQuickPOSearchTransactionDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// A single TransactionDetail object.
        /// </summary>
        public TransactionDetail Result { get { this.RaiseExceptionIfNecessary(); return ((TransactionDetail)(this.results[0])); } }
    }

    public delegate void GetCreditNotesCompletedEventHandler(object sender, GetCreditNotesCompletedEventArgs e);

    public partial class GetCreditNotesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCreditNotesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfCreditNote, following the same check-then-cast order.
        /// </summary>
        public PortalSearchResultsOfCreditNote Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCreditNote)(this.results[0])); } }
    }

    public delegate void GetAllCreditNoteLinesCompletedEventHandler(object sender, GetAllCreditNoteLinesCompletedEventArgs e);

    public partial class GetAllCreditNoteLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllCreditNoteLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// CreditNoteLine[] covering the whole credit note in one array.
        /// </summary>
        public CreditNoteLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((CreditNoteLine[])(this.results[0])); } }
    }

    /// <summary>
    /// The count operation's handler; its result is a value type, unlike most operations here.
    /// </summary>
    public delegate void GetCreditNoteLineCountCompletedEventHandler(object sender, GetCreditNoteLineCountCompletedEventArgs e);

    public partial class GetCreditNoteLineCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        /// <summary>
        /// results here holds a boxed int, not a reference-typed object.
        /// </summary>
        internal GetCreditNoteLineCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Unboxes element 0 to int: a null element throws NullReferenceException rather than
        /// giving 0, and a boxed value of any other numeric type throws InvalidCastException.
        /// </summary>
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void GetCreditNoteLinesCompletedEventHandler(object sender, GetCreditNoteLinesCompletedEventArgs e);

    public partial class GetCreditNoteLinesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCreditNoteLinesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Also CreditNoteLine[], like the all-lines call.
        /// </summary>
        public CreditNoteLine[] Result { get { this.RaiseExceptionIfNecessary(); return ((CreditNoteLine[])(this.results[0])); } }
    }

    public delegate void GetCreditNoteDetailCompletedEventHandler(object sender, GetCreditNoteDetailCompletedEventArgs e);

    public partial class GetCreditNoteDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCreditNoteDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// One CreditNoteDetail.
        /// </summary>
        public CreditNoteDetail Result { get { this.RaiseExceptionIfNecessary(); return ((CreditNoteDetail)(this.results[0])); } }
    }

    /// <summary>
    /// Despite Count in the operation name, its result is an array, not a number.
    /// </summary>
    public delegate void GetCustomerSpecialPricesAtBranchesCountCompletedEventHandler(object sender, GetCustomerSpecialPricesAtBranchesCountCompletedEventArgs e);

    public partial class GetCustomerSpecialPricesAtBranchesCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCustomerSpecialPricesAtBranchesCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Element 0 is cast to CustomerSpecialPriceAtBranch[]; the number of entries is the
        /// array's Length.
        /// </summary>
        public CustomerSpecialPriceAtBranch[] Result { get { this.RaiseExceptionIfNecessary(); return ((CustomerSpecialPriceAtBranch[])(this.results[0])); } }
    }

    public delegate void GetCustomerSpecialPricesCompletedEventHandler(object sender, GetCustomerSpecialPricesCompletedEventArgs e);

    public partial class GetCustomerSpecialPricesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCustomerSpecialPricesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfCustomerSpecialPrice, a single search-results object rather than
        /// the array the at-branches call gives.
        /// </summary>
        public PortalSearchResultsOfCustomerSpecialPrice Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCustomerSpecialPrice)(this.results[0])); } }
    }

    public delegate void GetProductStockLevelCompletedEventHandler(object sender, GetProductStockLevelCompletedEventArgs e);

    public partial class GetProductStockLevelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetProductStockLevelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// A single StockTotal.
        /// </summary>
        public StockTotal Result { get { this.RaiseExceptionIfNecessary(); return ((StockTotal)(this.results[0])); } }
    }

    public delegate void GetServiceItemsCompletedEventHandler(object sender, GetServiceItemsCompletedEventArgs e);

    public partial class GetServiceItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetServiceItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfServiceItem from element 0.
        /// </summary>
        public PortalSearchResultsOfServiceItem Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfServiceItem)(this.results[0])); } }
    }

    public delegate void GetServiceItemDetailCompletedEventHandler(object sender, GetServiceItemDetailCompletedEventArgs e);

    public partial class GetServiceItemDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetServiceItemDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// One ServiceItemDetail.
        /// </summary>
        public ServiceItemDetail Result { get { this.RaiseExceptionIfNecessary(); return ((ServiceItemDetail)(this.results[0])); } }
    }

    public delegate void GetOffersCompletedEventHandler(object sender, GetOffersCompletedEventArgs e);

    public partial class GetOffersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetOffersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfOffer, after the error and cancellation check.
        /// </summary>
        public PortalSearchResultsOfOffer Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfOffer)(this.results[0])); } }
    }

    /// <summary>
    /// The offer submission's handler; its result is a value type.
    /// </summary>
    public delegate void SubmitOfferCompletedEventHandler(object sender, SubmitOfferCompletedEventArgs e);

    public partial class SubmitOfferCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal SubmitOfferCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Unboxes element 0 to bool, so a null element throws NullReferenceException instead of
        /// giving false; a failed or cancelled call throws before the unboxing.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void GetPaymentsCompletedEventHandler(object sender, GetPaymentsCompletedEventArgs e);

    public partial class GetPaymentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetPaymentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfPayment from element 0.
        /// </summary>
        public PortalSearchResultsOfPayment Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfPayment)(this.results[0])); } }
    }

    public delegate void GetPaymentInvoicesCompletedEventHandler(object sender, GetPaymentInvoicesCompletedEventArgs e);

    public partial class GetPaymentInvoicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetPaymentInvoicesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PaymentInvoice[] from element 0.
        /// </summary>
        public PaymentInvoice[] Result { get { this.RaiseExceptionIfNecessary(); return ((PaymentInvoice[])(this.results[0])); } }
    }

    public delegate void GetCodesCompletedEventHandler(object sender, GetCodesCompletedEventArgs e);

    public partial class GetCodesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCodesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfCodes.
        /// </summary>
        public PortalSearchResultsOfCodes Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCodes)(this.results[0])); } }
    }

    public delegate void GetCustomerGroupsCompletedEventHandler(object sender, GetCustomerGroupsCompletedEventArgs e);

    public partial class GetCustomerGroupsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCustomerGroupsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The same PortalSearchResultsOfCodes type as the codes operation, so one handler body can
        /// read either Result.
        /// </summary>
        public PortalSearchResultsOfCodes Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCodes)(this.results[0])); } }
    }

    public delegate void SearchCustomersCompletedEventHandler(object sender, SearchCustomersCompletedEventArgs e);

    public partial class SearchCustomersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal SearchCustomersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfCustomer from element 0.
        /// </summary>
        public PortalSearchResultsOfCustomer Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCustomer)(this.results[0])); } }
    }

    public delegate void GetInventoryCompletedEventHandler(object sender, GetInventoryCompletedEventArgs e);

    public partial class GetInventoryCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInventoryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfPro_Item, read only once the call has succeeded.
        /// </summary>
        public PortalSearchResultsOfPro_Item Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfPro_Item)(this.results[0])); } }
    }

    public delegate void GetInventoryTagsCompletedEventHandler(object sender, GetInventoryTagsCompletedEventArgs e);

    public partial class GetInventoryTagsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInventoryTagsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Pro_Item_Detail[] from element 0.
        /// </summary>
        public Pro_Item_Detail[] Result { get { this.RaiseExceptionIfNecessary(); return ((Pro_Item_Detail[])(this.results[0])); } }
    }

    public delegate void GetInventoryTagDetailsCompletedEventHandler(object sender, GetInventoryTagDetailsCompletedEventArgs e);

    public partial class GetInventoryTagDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInventoryTagDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The element type is InvoiceRelease[], not a tag-detail type; the cast is to exactly that
        /// array type.
        /// </summary>
        public InvoiceRelease[] Result { get { this.RaiseExceptionIfNecessary(); return ((InvoiceRelease[])(this.results[0])); } }
    }

    /// <summary>
    /// The handler and its args class share the operation's lower-case first letter.
    /// </summary>
    public delegate void getProductTypeConfigurationCompletedEventHandler(object sender, getProductTypeConfigurationCompletedEventArgs e);

    public partial class getProductTypeConfigurationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal getProductTypeConfigurationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// One Pro_Type object.
        /// </summary>
        public Pro_Type Result { get { this.RaiseExceptionIfNecessary(); return ((Pro_Type)(this.results[0])); } }
    }

    public delegate void GetCustomerPricingCompletedEventHandler(object sender, GetCustomerPricingCompletedEventArgs e);

    public partial class GetCustomerPricingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCustomerPricingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfCustomerPrice from element 0.
        /// </summary>
        public PortalSearchResultsOfCustomerPrice Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfCustomerPrice)(this.results[0])); } }
    }

    public delegate void GetCustomerPricingItemsCompletedEventHandler(object sender, GetCustomerPricingItemsCompletedEventArgs e);

    public partial class GetCustomerPricingItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCustomerPricingItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// CustomerPriceItem[] from element 0.
        /// </summary>
        public CustomerPriceItem[] Result { get { this.RaiseExceptionIfNecessary(); return ((CustomerPriceItem[])(this.results[0])); } }
    }

    public delegate void GetInvoiceReservedCompletedEventHandler(object sender, GetInvoiceReservedCompletedEventArgs e);

    public partial class GetInvoiceReservedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInvoiceReservedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// PortalSearchResultsOfInvoiceReserved, after the error and cancellation check.
        /// </summary>
        public PortalSearchResultsOfInvoiceReserved Result { get { this.RaiseExceptionIfNecessary(); return ((PortalSearchResultsOfInvoiceReserved)(this.results[0])); } }
    }

    public delegate void GetInvoiceReservedDetailsCompletedEventHandler(object sender, GetInvoiceReservedDetailsCompletedEventArgs e);

    public partial class GetInvoiceReservedDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetInvoiceReservedDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// InvoiceReservedDetails[]; the element type name itself is plural.
        /// </summary>
        public InvoiceReservedDetails[] Result { get { this.RaiseExceptionIfNecessary(); return ((InvoiceReservedDetails[])(this.results[0])); } }
    }

    public delegate void GetGridConfigurationCompletedEventHandler(object sender, GetGridConfigurationCompletedEventArgs e);

    public partial class GetGridConfigurationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetGridConfigurationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// GridConfiguration[] from element 0.
        /// </summary>
        public GridConfiguration[] Result { get { this.RaiseExceptionIfNecessary(); return ((GridConfiguration[])(this.results[0])); } }
    }

    /// <summary>
    /// Completion handler for the pull operation, whose result is raw file bytes.
    /// </summary>
    public delegate void PullTransferDataFileCompletedEventHandler(object sender, PullTransferDataFileCompletedEventArgs e);

    public partial class PullTransferDataFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal PullTransferDataFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Element 0 cast to byte[]; the base64 element has already been decoded by the serializer.
        /// </summary>
        public byte[] Result { get { this.RaiseExceptionIfNecessary(); return ((byte[])(this.results[0])); } }
    }

    /// <summary>
    /// The push returns nothing, so its handler takes plain AsyncCompletedEventArgs with only
    /// Error, Cancelled and UserState; the MobileService proxy's push event uses
    /// AsyncCompletedEventHandler rather than this delegate.
    /// </summary>
    public delegate void PushTransferDataFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
