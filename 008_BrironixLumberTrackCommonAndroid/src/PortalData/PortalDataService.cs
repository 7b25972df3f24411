namespace Brironix.LumberTrack.Common.Android.PortalData {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PortalDataServiceSoap", Namespace="http://webtrack.portal.example/")]
    public class PortalDataService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private WebTrackAuthenticationHeader webTrackAuthenticationHeaderValueField;
        
        private System.Threading.SendOrPostCallback GetInvoicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllInvoiceLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInvoiceLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInvoiceDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllQuoteLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuoteLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuoteDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetStatementsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllStatementLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetStatementLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestStatementOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOrdersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllOrderLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOrderLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOrderDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuickPOSearchTransactionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllQuickPOSearchTransactionLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuickPOSearchTransactionDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCreditNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllCreditNoteLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCreditNoteLineCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCreditNoteLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCreditNoteDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerSpecialPricesAtBranchesCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerSpecialPricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProductStockLevelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceItemDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOffersOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitOfferOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentInvoicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCodesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchCustomersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryTagsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryTagDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProductTypeConfigurationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerPricingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerPricingItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInvoiceReservedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInvoiceReservedDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGridConfigurationOperationCompleted;
        
        private System.Threading.SendOrPostCallback PullTransferDataFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback PushTransferDataFileOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public PortalDataService() {
            this.Url = "http://portal-server.example/LumberTrackServices/PortalDataService.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public WebTrackAuthenticationHeader WebTrackAuthenticationHeaderValue {
            get {
                return this.webTrackAuthenticationHeaderValueField;
            }
            set {
                this.webTrackAuthenticationHeaderValueField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetInvoicesCompletedEventHandler GetInvoicesCompleted;
        
        /// <remarks/>
        public event GetAllInvoiceLinesCompletedEventHandler GetAllInvoiceLinesCompleted;
        
        /// <remarks/>
        public event GetInvoiceLinesCompletedEventHandler GetInvoiceLinesCompleted;
        
        /// <remarks/>
        public event GetInvoiceDetailCompletedEventHandler GetInvoiceDetailCompleted;
        
        /// <remarks/>
        public event GetQuotesCompletedEventHandler GetQuotesCompleted;
        
        /// <remarks/>
        public event GetAllQuoteLinesCompletedEventHandler GetAllQuoteLinesCompleted;
        
        /// <remarks/>
        public event GetQuoteLinesCompletedEventHandler GetQuoteLinesCompleted;
        
        /// <remarks/>
        public event GetQuoteDetailCompletedEventHandler GetQuoteDetailCompleted;
        
        /// <remarks/>
        public event GetStatementsCompletedEventHandler GetStatementsCompleted;
        
        /// <remarks/>
        public event GetAllStatementLinesCompletedEventHandler GetAllStatementLinesCompleted;
        
        /// <remarks/>
        public event GetStatementLinesCompletedEventHandler GetStatementLinesCompleted;
        
        /// <remarks/>
        public event RequestStatementCompletedEventHandler RequestStatementCompleted;
        
        /// <remarks/>
        public event GetOrdersCompletedEventHandler GetOrdersCompleted;
        
        /// <remarks/>
        public event GetAllOrderLinesCompletedEventHandler GetAllOrderLinesCompleted;
        
        /// <remarks/>
        public event GetOrderLinesCompletedEventHandler GetOrderLinesCompleted;
        
        /// <remarks/>
        public event GetOrderDetailCompletedEventHandler GetOrderDetailCompleted;
        
        /// <remarks/>
        public event GetQuickPOSearchTransactionsCompletedEventHandler GetQuickPOSearchTransactionsCompleted;
        
        /// <remarks/>
        public event GetAllQuickPOSearchTransactionLinesCompletedEventHandler GetAllQuickPOSearchTransactionLinesCompleted;
        
        /// <remarks/>
        public event GetQuickPOSearchTransactionDetailCompletedEventHandler GetQuickPOSearchTransactionDetailCompleted;
        
        /// <remarks/>
        public event GetCreditNotesCompletedEventHandler GetCreditNotesCompleted;
        
        /// <remarks/>
        public event GetAllCreditNoteLinesCompletedEventHandler GetAllCreditNoteLinesCompleted;
        
        /// <remarks/>
        public event GetCreditNoteLineCountCompletedEventHandler GetCreditNoteLineCountCompleted;
        
        /// <remarks/>
        public event GetCreditNoteLinesCompletedEventHandler GetCreditNoteLinesCompleted;
        
        /// <remarks/>
        public event GetCreditNoteDetailCompletedEventHandler GetCreditNoteDetailCompleted;
        
        /// <remarks/>
        public event GetCustomerSpecialPricesAtBranchesCountCompletedEventHandler GetCustomerSpecialPricesAtBranchesCountCompleted;
        
        /// <remarks/>
        public event GetCustomerSpecialPricesCompletedEventHandler GetCustomerSpecialPricesCompleted;
        
        /// <remarks/>
        public event GetProductStockLevelCompletedEventHandler GetProductStockLevelCompleted;
        
        /// <remarks/>
        public event GetServiceItemsCompletedEventHandler GetServiceItemsCompleted;
        
        /// <remarks/>
        public event GetServiceItemDetailCompletedEventHandler GetServiceItemDetailCompleted;
        
        /// <remarks/>
        public event GetOffersCompletedEventHandler GetOffersCompleted;
        
        /// <remarks/>
        public event SubmitOfferCompletedEventHandler SubmitOfferCompleted;
        
        /// <remarks/>
        public event GetPaymentsCompletedEventHandler GetPaymentsCompleted;
        
        /// <remarks/>
        public event GetPaymentInvoicesCompletedEventHandler GetPaymentInvoicesCompleted;
        
        /// <remarks/>
        public event GetCodesCompletedEventHandler GetCodesCompleted;
        
        /// <remarks/>
        public event GetCustomerGroupsCompletedEventHandler GetCustomerGroupsCompleted;
        
        /// <remarks/>
        public event SearchCustomersCompletedEventHandler SearchCustomersCompleted;
        
        /// <remarks/>
        public event GetInventoryCompletedEventHandler GetInventoryCompleted;
        
        /// <remarks/>
        public event GetInventoryTagsCompletedEventHandler GetInventoryTagsCompleted;
        
        /// <remarks/>
        public event GetInventoryTagDetailsCompletedEventHandler GetInventoryTagDetailsCompleted;
        
        /// <remarks/>
        public event getProductTypeConfigurationCompletedEventHandler getProductTypeConfigurationCompleted;
        
        /// <remarks/>
        public event GetCustomerPricingCompletedEventHandler GetCustomerPricingCompleted;
        
        /// <remarks/>
        public event GetCustomerPricingItemsCompletedEventHandler GetCustomerPricingItemsCompleted;
        
        /// <remarks/>
        public event GetInvoiceReservedCompletedEventHandler GetInvoiceReservedCompleted;
        
        /// <remarks/>
        public event GetInvoiceReservedDetailsCompletedEventHandler GetInvoiceReservedDetailsCompleted;
        
        /// <remarks/>
        public event GetGridConfigurationCompletedEventHandler GetGridConfigurationCompleted;
        
        /// <remarks/>
        public event PullTransferDataFileCompletedEventHandler PullTransferDataFileCompleted;
        
        /// <remarks/>
        public event PushTransferDataFileCompletedEventHandler PushTransferDataFileCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInvoices", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfInvoice GetInvoices(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetInvoices", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfInvoice)(results[0]));
        }
        
        /// <remarks/>
        public void GetInvoicesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetInvoicesAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetInvoicesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetInvoicesOperationCompleted == null)) {
                this.GetInvoicesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInvoicesOperationCompleted);
            }
            this.InvokeAsync("GetInvoices", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetInvoicesOperationCompleted, userState);
        }
        
        private void OnGetInvoicesOperationCompleted(object arg) {
            if ((this.GetInvoicesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInvoicesCompleted(this, new GetInvoicesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllInvoiceLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InvoiceLine[] GetAllInvoiceLines(int invoiceId) {
            object[] results = this.Invoke("GetAllInvoiceLines", new object[] {
                        invoiceId});
            return ((InvoiceLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllInvoiceLinesAsync(int invoiceId) {
            this.GetAllInvoiceLinesAsync(invoiceId, null);
        }
        
        /// <remarks/>
        public void GetAllInvoiceLinesAsync(int invoiceId, object userState) {
            if ((this.GetAllInvoiceLinesOperationCompleted == null)) {
                this.GetAllInvoiceLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllInvoiceLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllInvoiceLines", new object[] {
                        invoiceId}, this.GetAllInvoiceLinesOperationCompleted, userState);
        }
        
        private void OnGetAllInvoiceLinesOperationCompleted(object arg) {
            if ((this.GetAllInvoiceLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllInvoiceLinesCompleted(this, new GetAllInvoiceLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInvoiceLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InvoiceLine[] GetInvoiceLines(int invoiceId, PagingParameters pagingParameters, SortParameters sortParameters) {
            object[] results = this.Invoke("GetInvoiceLines", new object[] {
                        invoiceId,
                        pagingParameters,
                        sortParameters});
            return ((InvoiceLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetInvoiceLinesAsync(int invoiceId, PagingParameters pagingParameters, SortParameters sortParameters) {
            this.GetInvoiceLinesAsync(invoiceId, pagingParameters, sortParameters, null);
        }
        
        /// <remarks/>
        public void GetInvoiceLinesAsync(int invoiceId, PagingParameters pagingParameters, SortParameters sortParameters, object userState) {
            if ((this.GetInvoiceLinesOperationCompleted == null)) {
                this.GetInvoiceLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInvoiceLinesOperationCompleted);
            }
            this.InvokeAsync("GetInvoiceLines", new object[] {
                        invoiceId,
                        pagingParameters,
                        sortParameters}, this.GetInvoiceLinesOperationCompleted, userState);
        }
        
        private void OnGetInvoiceLinesOperationCompleted(object arg) {
            if ((this.GetInvoiceLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInvoiceLinesCompleted(this, new GetInvoiceLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInvoiceDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InvoiceDetail GetInvoiceDetail(int invoiceId) {
            object[] results = this.Invoke("GetInvoiceDetail", new object[] {
                        invoiceId});
            return ((InvoiceDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetInvoiceDetailAsync(int invoiceId) {
            this.GetInvoiceDetailAsync(invoiceId, null);
        }
        
        /// <remarks/>
        public void GetInvoiceDetailAsync(int invoiceId, object userState) {
            if ((this.GetInvoiceDetailOperationCompleted == null)) {
                this.GetInvoiceDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInvoiceDetailOperationCompleted);
            }
            this.InvokeAsync("GetInvoiceDetail", new object[] {
                        invoiceId}, this.GetInvoiceDetailOperationCompleted, userState);
        }
        
        private void OnGetInvoiceDetailOperationCompleted(object arg) {
            if ((this.GetInvoiceDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInvoiceDetailCompleted(this, new GetInvoiceDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetQuotes", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfQuote GetQuotes(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetQuotes", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfQuote)(results[0]));
        }
        
        /// <remarks/>
        public void GetQuotesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetQuotesAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetQuotesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetQuotesOperationCompleted == null)) {
                this.GetQuotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuotesOperationCompleted);
            }
            this.InvokeAsync("GetQuotes", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetQuotesOperationCompleted, userState);
        }
        
        private void OnGetQuotesOperationCompleted(object arg) {
            if ((this.GetQuotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuotesCompleted(this, new GetQuotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllQuoteLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public QuoteLine[] GetAllQuoteLines(int orderId) {
            object[] results = this.Invoke("GetAllQuoteLines", new object[] {
                        orderId});
            return ((QuoteLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllQuoteLinesAsync(int orderId) {
            this.GetAllQuoteLinesAsync(orderId, null);
        }
        
        /// <remarks/>
        public void GetAllQuoteLinesAsync(int orderId, object userState) {
            if ((this.GetAllQuoteLinesOperationCompleted == null)) {
                this.GetAllQuoteLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllQuoteLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllQuoteLines", new object[] {
                        orderId}, this.GetAllQuoteLinesOperationCompleted, userState);
        }
        
        private void OnGetAllQuoteLinesOperationCompleted(object arg) {
            if ((this.GetAllQuoteLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllQuoteLinesCompleted(this, new GetAllQuoteLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetQuoteLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public QuoteLine[] GetQuoteLines(int orderId, PagingParameters pagingParameters, SortParameters sortParameters) {
            object[] results = this.Invoke("GetQuoteLines", new object[] {
                        orderId,
                        pagingParameters,
                        sortParameters});
            return ((QuoteLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetQuoteLinesAsync(int orderId, PagingParameters pagingParameters, SortParameters sortParameters) {
            this.GetQuoteLinesAsync(orderId, pagingParameters, sortParameters, null);
        }
        
        /// <remarks/>
        public void GetQuoteLinesAsync(int orderId, PagingParameters pagingParameters, SortParameters sortParameters, object userState) {
            if ((this.GetQuoteLinesOperationCompleted == null)) {
                this.GetQuoteLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuoteLinesOperationCompleted);
            }
            this.InvokeAsync("GetQuoteLines", new object[] {
                        orderId,
                        pagingParameters,
                        sortParameters}, this.GetQuoteLinesOperationCompleted, userState);
        }
        
        private void OnGetQuoteLinesOperationCompleted(object arg) {
            if ((this.GetQuoteLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuoteLinesCompleted(this, new GetQuoteLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetQuoteDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public QuoteDetail GetQuoteDetail(int orderId) {
            object[] results = this.Invoke("GetQuoteDetail", new object[] {
                        orderId});
            return ((QuoteDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetQuoteDetailAsync(int orderId) {
            this.GetQuoteDetailAsync(orderId, null);
        }
        
        /// <remarks/>
        public void GetQuoteDetailAsync(int orderId, object userState) {
            if ((this.GetQuoteDetailOperationCompleted == null)) {
                this.GetQuoteDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuoteDetailOperationCompleted);
            }
            this.InvokeAsync("GetQuoteDetail", new object[] {
                        orderId}, this.GetQuoteDetailOperationCompleted, userState);
        }
        
        private void OnGetQuoteDetailOperationCompleted(object arg) {
            if ((this.GetQuoteDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuoteDetailCompleted(this, new GetQuoteDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetStatements", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfStatement GetStatements(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetStatements", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfStatement)(results[0]));
        }
        
        /// <remarks/>
        public void GetStatementsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetStatementsAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetStatementsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetStatementsOperationCompleted == null)) {
                this.GetStatementsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetStatementsOperationCompleted);
            }
            this.InvokeAsync("GetStatements", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetStatementsOperationCompleted, userState);
        }
        
        private void OnGetStatementsOperationCompleted(object arg) {
            if ((this.GetStatementsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetStatementsCompleted(this, new GetStatementsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllStatementLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StatementLine[] GetAllStatementLines(int statementId) {
            object[] results = this.Invoke("GetAllStatementLines", new object[] {
                        statementId});
            return ((StatementLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllStatementLinesAsync(int statementId) {
            this.GetAllStatementLinesAsync(statementId, null);
        }
        
        /// <remarks/>
        public void GetAllStatementLinesAsync(int statementId, object userState) {
            if ((this.GetAllStatementLinesOperationCompleted == null)) {
                this.GetAllStatementLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllStatementLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllStatementLines", new object[] {
                        statementId}, this.GetAllStatementLinesOperationCompleted, userState);
        }
        
        private void OnGetAllStatementLinesOperationCompleted(object arg) {
            if ((this.GetAllStatementLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllStatementLinesCompleted(this, new GetAllStatementLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetStatementLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StatementLine[] GetStatementLines(int statementId, PagingParameters pagingParameters, SortParameters sortParameters) {
            object[] results = this.Invoke("GetStatementLines", new object[] {
                        statementId,
                        pagingParameters,
                        sortParameters});
            return ((StatementLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetStatementLinesAsync(int statementId, PagingParameters pagingParameters, SortParameters sortParameters) {
            this.GetStatementLinesAsync(statementId, pagingParameters, sortParameters, null);
        }
        
        /// <remarks/>
        public void GetStatementLinesAsync(int statementId, PagingParameters pagingParameters, SortParameters sortParameters, object userState) {
            if ((this.GetStatementLinesOperationCompleted == null)) {
                this.GetStatementLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetStatementLinesOperationCompleted);
            }
            this.InvokeAsync("GetStatementLines", new object[] {
                        statementId,
                        pagingParameters,
                        sortParameters}, this.GetStatementLinesOperationCompleted, userState);
        }
        
        private void OnGetStatementLinesOperationCompleted(object arg) {
            if ((this.GetStatementLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetStatementLinesCompleted(this, new GetStatementLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/RequestStatement", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RequestStatement(StatementRequest request) {
            this.Invoke("RequestStatement", new object[] {
                        request});
        }
        
        /// <remarks/>
        public void RequestStatementAsync(StatementRequest request) {
            this.RequestStatementAsync(request, null);
        }
        
        /// <remarks/>
        public void RequestStatementAsync(StatementRequest request, object userState) {
            if ((this.RequestStatementOperationCompleted == null)) {
                this.RequestStatementOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestStatementOperationCompleted);
            }
            this.InvokeAsync("RequestStatement", new object[] {
                        request}, this.RequestStatementOperationCompleted, userState);
        }
        
        private void OnRequestStatementOperationCompleted(object arg) {
            if ((this.RequestStatementCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestStatementCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetOrders", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfOrd_Hdr GetOrders(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetOrders", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfOrd_Hdr)(results[0]));
        }
        
        /// <remarks/>
        public void GetOrdersAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetOrdersAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetOrdersAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetOrdersOperationCompleted == null)) {
                this.GetOrdersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOrdersOperationCompleted);
            }
            this.InvokeAsync("GetOrders", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetOrdersOperationCompleted, userState);
        }
        
        private void OnGetOrdersOperationCompleted(object arg) {
            if ((this.GetOrdersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOrdersCompleted(this, new GetOrdersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllOrderLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Ord_Item[] GetAllOrderLines(int orderId) {
            object[] results = this.Invoke("GetAllOrderLines", new object[] {
                        orderId});
            return ((Ord_Item[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllOrderLinesAsync(int orderId) {
            this.GetAllOrderLinesAsync(orderId, null);
        }
        
        /// <remarks/>
        public void GetAllOrderLinesAsync(int orderId, object userState) {
            if ((this.GetAllOrderLinesOperationCompleted == null)) {
                this.GetAllOrderLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllOrderLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllOrderLines", new object[] {
                        orderId}, this.GetAllOrderLinesOperationCompleted, userState);
        }
        
        private void OnGetAllOrderLinesOperationCompleted(object arg) {
            if ((this.GetAllOrderLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllOrderLinesCompleted(this, new GetAllOrderLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetOrderLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Ord_Item[] GetOrderLines(int orderId, PagingParameters pagingParameters, SortParameters sortParameters) {
            object[] results = this.Invoke("GetOrderLines", new object[] {
                        orderId,
                        pagingParameters,
                        sortParameters});
            return ((Ord_Item[])(results[0]));
        }
        
        /// <remarks/>
        public void GetOrderLinesAsync(int orderId, PagingParameters pagingParameters, SortParameters sortParameters) {
            this.GetOrderLinesAsync(orderId, pagingParameters, sortParameters, null);
        }
        
        /// <remarks/>
        public void GetOrderLinesAsync(int orderId, PagingParameters pagingParameters, SortParameters sortParameters, object userState) {
            if ((this.GetOrderLinesOperationCompleted == null)) {
                this.GetOrderLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOrderLinesOperationCompleted);
            }
            this.InvokeAsync("GetOrderLines", new object[] {
                        orderId,
                        pagingParameters,
                        sortParameters}, this.GetOrderLinesOperationCompleted, userState);
        }
        
        private void OnGetOrderLinesOperationCompleted(object arg) {
            if ((this.GetOrderLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOrderLinesCompleted(this, new GetOrderLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetOrderDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OrderDetail GetOrderDetail(int orderId) {
            object[] results = this.Invoke("GetOrderDetail", new object[] {
                        orderId});
            return ((OrderDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetOrderDetailAsync(int orderId) {
            this.GetOrderDetailAsync(orderId, null);
        }
        
        /// <remarks/>
        public void GetOrderDetailAsync(int orderId, object userState) {
            if ((this.GetOrderDetailOperationCompleted == null)) {
                this.GetOrderDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOrderDetailOperationCompleted);
            }
            this.InvokeAsync("GetOrderDetail", new object[] {
                        orderId}, this.GetOrderDetailOperationCompleted, userState);
        }
        
        private void OnGetOrderDetailOperationCompleted(object arg) {
            if ((this.GetOrderDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOrderDetailCompleted(this, new GetOrderDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetQuickPOSearchTransactions", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfTransactionHeader GetQuickPOSearchTransactions(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetQuickPOSearchTransactions", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfTransactionHeader)(results[0]));
        }
        
        /// <remarks/>
        public void GetQuickPOSearchTransactionsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetQuickPOSearchTransactionsAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetQuickPOSearchTransactionsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetQuickPOSearchTransactionsOperationCompleted == null)) {
                this.GetQuickPOSearchTransactionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuickPOSearchTransactionsOperationCompleted);
            }
            this.InvokeAsync("GetQuickPOSearchTransactions", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetQuickPOSearchTransactionsOperationCompleted, userState);
        }
        
        private void OnGetQuickPOSearchTransactionsOperationCompleted(object arg) {
            if ((this.GetQuickPOSearchTransactionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuickPOSearchTransactionsCompleted(this, new GetQuickPOSearchTransactionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllQuickPOSearchTransactionLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TransactionItem[] GetAllQuickPOSearchTransactionLines(int transactionId) {
            object[] results = this.Invoke("GetAllQuickPOSearchTransactionLines", new object[] {
                        transactionId});
            return ((TransactionItem[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllQuickPOSearchTransactionLinesAsync(int transactionId) {
            this.GetAllQuickPOSearchTransactionLinesAsync(transactionId, null);
        }
        
        /// <remarks/>
        public void GetAllQuickPOSearchTransactionLinesAsync(int transactionId, object userState) {
            if ((this.GetAllQuickPOSearchTransactionLinesOperationCompleted == null)) {
                this.GetAllQuickPOSearchTransactionLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllQuickPOSearchTransactionLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllQuickPOSearchTransactionLines", new object[] {
                        transactionId}, this.GetAllQuickPOSearchTransactionLinesOperationCompleted, userState);
        }
        
        private void OnGetAllQuickPOSearchTransactionLinesOperationCompleted(object arg) {
            if ((this.GetAllQuickPOSearchTransactionLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllQuickPOSearchTransactionLinesCompleted(this, new GetAllQuickPOSearchTransactionLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetQuickPOSearchTransactionDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TransactionDetail GetQuickPOSearchTransactionDetail(int transactionId) {
            object[] results = this.Invoke("GetQuickPOSearchTransactionDetail", new object[] {
                        transactionId});
            return ((TransactionDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetQuickPOSearchTransactionDetailAsync(int transactionId) {
            this.GetQuickPOSearchTransactionDetailAsync(transactionId, null);
        }
        
        /// <remarks/>
        public void GetQuickPOSearchTransactionDetailAsync(int transactionId, object userState) {
            if ((this.GetQuickPOSearchTransactionDetailOperationCompleted == null)) {
                this.GetQuickPOSearchTransactionDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuickPOSearchTransactionDetailOperationCompleted);
            }
            this.InvokeAsync("GetQuickPOSearchTransactionDetail", new object[] {
                        transactionId}, this.GetQuickPOSearchTransactionDetailOperationCompleted, userState);
        }
        
        private void OnGetQuickPOSearchTransactionDetailOperationCompleted(object arg) {
            if ((this.GetQuickPOSearchTransactionDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuickPOSearchTransactionDetailCompleted(this, new GetQuickPOSearchTransactionDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCreditNotes", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCreditNote GetCreditNotes(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetCreditNotes", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfCreditNote)(results[0]));
        }
        
        /// <remarks/>
        public void GetCreditNotesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetCreditNotesAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetCreditNotesAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetCreditNotesOperationCompleted == null)) {
                this.GetCreditNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCreditNotesOperationCompleted);
            }
            this.InvokeAsync("GetCreditNotes", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetCreditNotesOperationCompleted, userState);
        }
        
        private void OnGetCreditNotesOperationCompleted(object arg) {
            if ((this.GetCreditNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCreditNotesCompleted(this, new GetCreditNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetAllCreditNoteLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CreditNoteLine[] GetAllCreditNoteLines(int creditNoteId) {
            object[] results = this.Invoke("GetAllCreditNoteLines", new object[] {
                        creditNoteId});
            return ((CreditNoteLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAllCreditNoteLinesAsync(int creditNoteId) {
            this.GetAllCreditNoteLinesAsync(creditNoteId, null);
        }
        
        /// <remarks/>
        public void GetAllCreditNoteLinesAsync(int creditNoteId, object userState) {
            if ((this.GetAllCreditNoteLinesOperationCompleted == null)) {
                this.GetAllCreditNoteLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllCreditNoteLinesOperationCompleted);
            }
            this.InvokeAsync("GetAllCreditNoteLines", new object[] {
                        creditNoteId}, this.GetAllCreditNoteLinesOperationCompleted, userState);
        }
        
        private void OnGetAllCreditNoteLinesOperationCompleted(object arg) {
            if ((this.GetAllCreditNoteLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllCreditNoteLinesCompleted(this, new GetAllCreditNoteLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCreditNoteLineCount", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCreditNoteLineCount(int creditNoteId) {
            object[] results = this.Invoke("GetCreditNoteLineCount", new object[] {
                        creditNoteId});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetCreditNoteLineCountAsync(int creditNoteId) {
            this.GetCreditNoteLineCountAsync(creditNoteId, null);
        }
        
        /// <remarks/>
        public void GetCreditNoteLineCountAsync(int creditNoteId, object userState) {
            if ((this.GetCreditNoteLineCountOperationCompleted == null)) {
                this.GetCreditNoteLineCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCreditNoteLineCountOperationCompleted);
            }
            this.InvokeAsync("GetCreditNoteLineCount", new object[] {
                        creditNoteId}, this.GetCreditNoteLineCountOperationCompleted, userState);
        }
        
        private void OnGetCreditNoteLineCountOperationCompleted(object arg) {
            if ((this.GetCreditNoteLineCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCreditNoteLineCountCompleted(this, new GetCreditNoteLineCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCreditNoteLines", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CreditNoteLine[] GetCreditNoteLines(int creditNoteId, PagingParameters pagingParameters, SortParameters sortParameters) {
            object[] results = this.Invoke("GetCreditNoteLines", new object[] {
                        creditNoteId,
                        pagingParameters,
                        sortParameters});
            return ((CreditNoteLine[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCreditNoteLinesAsync(int creditNoteId, PagingParameters pagingParameters, SortParameters sortParameters) {
            this.GetCreditNoteLinesAsync(creditNoteId, pagingParameters, sortParameters, null);
        }
        
        /// <remarks/>
        public void GetCreditNoteLinesAsync(int creditNoteId, PagingParameters pagingParameters, SortParameters sortParameters, object userState) {
            if ((this.GetCreditNoteLinesOperationCompleted == null)) {
                this.GetCreditNoteLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCreditNoteLinesOperationCompleted);
            }
            this.InvokeAsync("GetCreditNoteLines", new object[] {
                        creditNoteId,
                        pagingParameters,
                        sortParameters}, this.GetCreditNoteLinesOperationCompleted, userState);
        }
        
        private void OnGetCreditNoteLinesOperationCompleted(object arg) {
            if ((this.GetCreditNoteLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCreditNoteLinesCompleted(this, new GetCreditNoteLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCreditNoteDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CreditNoteDetail GetCreditNoteDetail(int creditNoteId) {
            object[] results = this.Invoke("GetCreditNoteDetail", new object[] {
                        creditNoteId});
            return ((CreditNoteDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetCreditNoteDetailAsync(int creditNoteId) {
            this.GetCreditNoteDetailAsync(creditNoteId, null);
        }
        
        /// <remarks/>
        public void GetCreditNoteDetailAsync(int creditNoteId, object userState) {
            if ((this.GetCreditNoteDetailOperationCompleted == null)) {
                this.GetCreditNoteDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCreditNoteDetailOperationCompleted);
            }
            this.InvokeAsync("GetCreditNoteDetail", new object[] {
                        creditNoteId}, this.GetCreditNoteDetailOperationCompleted, userState);
        }
        
        private void OnGetCreditNoteDetailOperationCompleted(object arg) {
            if ((this.GetCreditNoteDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCreditNoteDetailCompleted(this, new GetCreditNoteDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCustomerSpecialPricesAtBranchesCount", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerSpecialPriceAtBranch[] GetCustomerSpecialPricesAtBranchesCount(string cust, int branchId) {
            object[] results = this.Invoke("GetCustomerSpecialPricesAtBranchesCount", new object[] {
                        cust,
                        branchId});
            return ((CustomerSpecialPriceAtBranch[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerSpecialPricesAtBranchesCountAsync(string cust, int branchId) {
            this.GetCustomerSpecialPricesAtBranchesCountAsync(cust, branchId, null);
        }
        
        /// <remarks/>
        public void GetCustomerSpecialPricesAtBranchesCountAsync(string cust, int branchId, object userState) {
            if ((this.GetCustomerSpecialPricesAtBranchesCountOperationCompleted == null)) {
                this.GetCustomerSpecialPricesAtBranchesCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerSpecialPricesAtBranchesCountOperationCompleted);
            }
            this.InvokeAsync("GetCustomerSpecialPricesAtBranchesCount", new object[] {
                        cust,
                        branchId}, this.GetCustomerSpecialPricesAtBranchesCountOperationCompleted, userState);
        }
        
        private void OnGetCustomerSpecialPricesAtBranchesCountOperationCompleted(object arg) {
            if ((this.GetCustomerSpecialPricesAtBranchesCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerSpecialPricesAtBranchesCountCompleted(this, new GetCustomerSpecialPricesAtBranchesCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCustomerSpecialPrices", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCustomerSpecialPrice GetCustomerSpecialPrices(string cust, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetCustomerSpecialPrices", new object[] {
                        cust,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfCustomerSpecialPrice)(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerSpecialPricesAsync(string cust, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetCustomerSpecialPricesAsync(cust, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetCustomerSpecialPricesAsync(string cust, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetCustomerSpecialPricesOperationCompleted == null)) {
                this.GetCustomerSpecialPricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerSpecialPricesOperationCompleted);
            }
            this.InvokeAsync("GetCustomerSpecialPrices", new object[] {
                        cust,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetCustomerSpecialPricesOperationCompleted, userState);
        }
        
        private void OnGetCustomerSpecialPricesOperationCompleted(object arg) {
            if ((this.GetCustomerSpecialPricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerSpecialPricesCompleted(this, new GetCustomerSpecialPricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetProductStockLevel", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StockTotal GetProductStockLevel(int productId, int branchId) {
            object[] results = this.Invoke("GetProductStockLevel", new object[] {
                        productId,
                        branchId});
            return ((StockTotal)(results[0]));
        }
        
        /// <remarks/>
        public void GetProductStockLevelAsync(int productId, int branchId) {
            this.GetProductStockLevelAsync(productId, branchId, null);
        }
        
        /// <remarks/>
        public void GetProductStockLevelAsync(int productId, int branchId, object userState) {
            if ((this.GetProductStockLevelOperationCompleted == null)) {
                this.GetProductStockLevelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProductStockLevelOperationCompleted);
            }
            this.InvokeAsync("GetProductStockLevel", new object[] {
                        productId,
                        branchId}, this.GetProductStockLevelOperationCompleted, userState);
        }
        
        private void OnGetProductStockLevelOperationCompleted(object arg) {
            if ((this.GetProductStockLevelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProductStockLevelCompleted(this, new GetProductStockLevelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetServiceItems", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfServiceItem GetServiceItems(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetServiceItems", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfServiceItem)(results[0]));
        }
        
        /// <remarks/>
        public void GetServiceItemsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetServiceItemsAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetServiceItemsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetServiceItemsOperationCompleted == null)) {
                this.GetServiceItemsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceItemsOperationCompleted);
            }
            this.InvokeAsync("GetServiceItems", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetServiceItemsOperationCompleted, userState);
        }
        
        private void OnGetServiceItemsOperationCompleted(object arg) {
            if ((this.GetServiceItemsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServiceItemsCompleted(this, new GetServiceItemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetServiceItemDetail", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceItemDetail GetServiceItemDetail(int itemId) {
            object[] results = this.Invoke("GetServiceItemDetail", new object[] {
                        itemId});
            return ((ServiceItemDetail)(results[0]));
        }
        
        /// <remarks/>
        public void GetServiceItemDetailAsync(int itemId) {
            this.GetServiceItemDetailAsync(itemId, null);
        }
        
        /// <remarks/>
        public void GetServiceItemDetailAsync(int itemId, object userState) {
            if ((this.GetServiceItemDetailOperationCompleted == null)) {
                this.GetServiceItemDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceItemDetailOperationCompleted);
            }
            this.InvokeAsync("GetServiceItemDetail", new object[] {
                        itemId}, this.GetServiceItemDetailOperationCompleted, userState);
        }
        
        private void OnGetServiceItemDetailOperationCompleted(object arg) {
            if ((this.GetServiceItemDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServiceItemDetailCompleted(this, new GetServiceItemDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetOffers", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfOffer GetOffers() {
            object[] results = this.Invoke("GetOffers", new object[0]);
            return ((PortalSearchResultsOfOffer)(results[0]));
        }
        
        /// <remarks/>
        public void GetOffersAsync() {
            this.GetOffersAsync(null);
        }
        
        /// <remarks/>
        public void GetOffersAsync(object userState) {
            if ((this.GetOffersOperationCompleted == null)) {
                this.GetOffersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOffersOperationCompleted);
            }
            this.InvokeAsync("GetOffers", new object[0], this.GetOffersOperationCompleted, userState);
        }
        
        private void OnGetOffersOperationCompleted(object arg) {
            if ((this.GetOffersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOffersCompleted(this, new GetOffersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/SubmitOffer", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitOffer(OfferRequest[] offerRequestList, string name, string addr1, string addr2, string city, string prov, string postalCode, string country, string tel, string email) {
            object[] results = this.Invoke("SubmitOffer", new object[] {
                        offerRequestList,
                        name,
                        addr1,
                        addr2,
                        city,
                        prov,
                        postalCode,
                        country,
                        tel,
                        email});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitOfferAsync(OfferRequest[] offerRequestList, string name, string addr1, string addr2, string city, string prov, string postalCode, string country, string tel, string email) {
            this.SubmitOfferAsync(offerRequestList, name, addr1, addr2, city, prov, postalCode, country, tel, email, null);
        }
        
        /// <remarks/>
        public void SubmitOfferAsync(OfferRequest[] offerRequestList, string name, string addr1, string addr2, string city, string prov, string postalCode, string country, string tel, string email, object userState) {
            if ((this.SubmitOfferOperationCompleted == null)) {
                this.SubmitOfferOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitOfferOperationCompleted);
            }
            this.InvokeAsync("SubmitOffer", new object[] {
                        offerRequestList,
                        name,
                        addr1,
                        addr2,
                        city,
                        prov,
                        postalCode,
                        country,
                        tel,
                        email}, this.SubmitOfferOperationCompleted, userState);
        }
        
        private void OnSubmitOfferOperationCompleted(object arg) {
            if ((this.SubmitOfferCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitOfferCompleted(this, new SubmitOfferCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetPayments", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfPayment GetPayments(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetPayments", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfPayment)(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetPaymentsAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetPaymentsAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetPaymentsOperationCompleted == null)) {
                this.GetPaymentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentsOperationCompleted);
            }
            this.InvokeAsync("GetPayments", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetPaymentsOperationCompleted, userState);
        }
        
        private void OnGetPaymentsOperationCompleted(object arg) {
            if ((this.GetPaymentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPaymentsCompleted(this, new GetPaymentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetPaymentInvoices", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentInvoice[] GetPaymentInvoices(int paymentId) {
            object[] results = this.Invoke("GetPaymentInvoices", new object[] {
                        paymentId});
            return ((PaymentInvoice[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentInvoicesAsync(int paymentId) {
            this.GetPaymentInvoicesAsync(paymentId, null);
        }
        
        /// <remarks/>
        public void GetPaymentInvoicesAsync(int paymentId, object userState) {
            if ((this.GetPaymentInvoicesOperationCompleted == null)) {
                this.GetPaymentInvoicesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentInvoicesOperationCompleted);
            }
            this.InvokeAsync("GetPaymentInvoices", new object[] {
                        paymentId}, this.GetPaymentInvoicesOperationCompleted, userState);
        }
        
        private void OnGetPaymentInvoicesOperationCompleted(object arg) {
            if ((this.GetPaymentInvoicesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPaymentInvoicesCompleted(this, new GetPaymentInvoicesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCodes", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCodes GetCodes(string prefix) {
            object[] results = this.Invoke("GetCodes", new object[] {
                        prefix});
            return ((PortalSearchResultsOfCodes)(results[0]));
        }
        
        /// <remarks/>
        public void GetCodesAsync(string prefix) {
            this.GetCodesAsync(prefix, null);
        }
        
        /// <remarks/>
        public void GetCodesAsync(string prefix, object userState) {
            if ((this.GetCodesOperationCompleted == null)) {
                this.GetCodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCodesOperationCompleted);
            }
            this.InvokeAsync("GetCodes", new object[] {
                        prefix}, this.GetCodesOperationCompleted, userState);
        }
        
        private void OnGetCodesOperationCompleted(object arg) {
            if ((this.GetCodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCodesCompleted(this, new GetCodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCustomerGroups", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCodes GetCustomerGroups(string customer) {
            object[] results = this.Invoke("GetCustomerGroups", new object[] {
                        customer});
            return ((PortalSearchResultsOfCodes)(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerGroupsAsync(string customer) {
            this.GetCustomerGroupsAsync(customer, null);
        }
        
        /// <remarks/>
        public void GetCustomerGroupsAsync(string customer, object userState) {
            if ((this.GetCustomerGroupsOperationCompleted == null)) {
                this.GetCustomerGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerGroupsOperationCompleted);
            }
            this.InvokeAsync("GetCustomerGroups", new object[] {
                        customer}, this.GetCustomerGroupsOperationCompleted, userState);
        }
        
        private void OnGetCustomerGroupsOperationCompleted(object arg) {
            if ((this.GetCustomerGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerGroupsCompleted(this, new GetCustomerGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/SearchCustomers", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCustomer SearchCustomers(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("SearchCustomers", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfCustomer)(results[0]));
        }
        
        /// <remarks/>
        public void SearchCustomersAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.SearchCustomersAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void SearchCustomersAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.SearchCustomersOperationCompleted == null)) {
                this.SearchCustomersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchCustomersOperationCompleted);
            }
            this.InvokeAsync("SearchCustomers", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.SearchCustomersOperationCompleted, userState);
        }
        
        private void OnSearchCustomersOperationCompleted(object arg) {
            if ((this.SearchCustomersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchCustomersCompleted(this, new SearchCustomersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInventory", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfPro_Item GetInventory(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetInventory", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfPro_Item)(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetInventoryAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetInventoryAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetInventoryOperationCompleted == null)) {
                this.GetInventoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryOperationCompleted);
            }
            this.InvokeAsync("GetInventory", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetInventoryOperationCompleted, userState);
        }
        
        private void OnGetInventoryOperationCompleted(object arg) {
            if ((this.GetInventoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryCompleted(this, new GetInventoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInventoryTags", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Pro_Item_Detail[] GetInventoryTags(string product, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetInventoryTags", new object[] {
                        product,
                        searchParameters});
            return ((Pro_Item_Detail[])(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryTagsAsync(string product, PortalSearchParameters searchParameters) {
            this.GetInventoryTagsAsync(product, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetInventoryTagsAsync(string product, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetInventoryTagsOperationCompleted == null)) {
                this.GetInventoryTagsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryTagsOperationCompleted);
            }
            this.InvokeAsync("GetInventoryTags", new object[] {
                        product,
                        searchParameters}, this.GetInventoryTagsOperationCompleted, userState);
        }
        
        private void OnGetInventoryTagsOperationCompleted(object arg) {
            if ((this.GetInventoryTagsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryTagsCompleted(this, new GetInventoryTagsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInventoryTagDetails", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InvoiceRelease[] GetInventoryTagDetails(WebTrackUser currentUser, string inventoryItem, int invoiceNum) {
            object[] results = this.Invoke("GetInventoryTagDetails", new object[] {
                        currentUser,
                        inventoryItem,
                        invoiceNum});
            return ((InvoiceRelease[])(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryTagDetailsAsync(WebTrackUser currentUser, string inventoryItem, int invoiceNum) {
            this.GetInventoryTagDetailsAsync(currentUser, inventoryItem, invoiceNum, null);
        }
        
        /// <remarks/>
        public void GetInventoryTagDetailsAsync(WebTrackUser currentUser, string inventoryItem, int invoiceNum, object userState) {
            if ((this.GetInventoryTagDetailsOperationCompleted == null)) {
                this.GetInventoryTagDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryTagDetailsOperationCompleted);
            }
            this.InvokeAsync("GetInventoryTagDetails", new object[] {
                        currentUser,
                        inventoryItem,
                        invoiceNum}, this.GetInventoryTagDetailsOperationCompleted, userState);
        }
        
        private void OnGetInventoryTagDetailsOperationCompleted(object arg) {
            if ((this.GetInventoryTagDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryTagDetailsCompleted(this, new GetInventoryTagDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/getProductTypeConfiguration", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Pro_Type getProductTypeConfiguration(string proType) {
            object[] results = this.Invoke("getProductTypeConfiguration", new object[] {
                        proType});
            return ((Pro_Type)(results[0]));
        }
        
        /// <remarks/>
        public void getProductTypeConfigurationAsync(string proType) {
            this.getProductTypeConfigurationAsync(proType, null);
        }
        
        /// <remarks/>
        public void getProductTypeConfigurationAsync(string proType, object userState) {
            if ((this.getProductTypeConfigurationOperationCompleted == null)) {
                this.getProductTypeConfigurationOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetProductTypeConfigurationOperationCompleted);
            }
            this.InvokeAsync("getProductTypeConfiguration", new object[] {
                        proType}, this.getProductTypeConfigurationOperationCompleted, userState);
        }
        
        private void OngetProductTypeConfigurationOperationCompleted(object arg) {
            if ((this.getProductTypeConfigurationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProductTypeConfigurationCompleted(this, new getProductTypeConfigurationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCustomerPricing", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfCustomerPrice GetCustomerPricing(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetCustomerPricing", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfCustomerPrice)(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerPricingAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetCustomerPricingAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetCustomerPricingAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetCustomerPricingOperationCompleted == null)) {
                this.GetCustomerPricingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerPricingOperationCompleted);
            }
            this.InvokeAsync("GetCustomerPricing", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetCustomerPricingOperationCompleted, userState);
        }
        
        private void OnGetCustomerPricingOperationCompleted(object arg) {
            if ((this.GetCustomerPricingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerPricingCompleted(this, new GetCustomerPricingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetCustomerPricingItems", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerPriceItem[] GetCustomerPricingItems(string priceCode, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetCustomerPricingItems", new object[] {
                        priceCode,
                        searchParameters});
            return ((CustomerPriceItem[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerPricingItemsAsync(string priceCode, PortalSearchParameters searchParameters) {
            this.GetCustomerPricingItemsAsync(priceCode, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetCustomerPricingItemsAsync(string priceCode, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetCustomerPricingItemsOperationCompleted == null)) {
                this.GetCustomerPricingItemsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerPricingItemsOperationCompleted);
            }
            this.InvokeAsync("GetCustomerPricingItems", new object[] {
                        priceCode,
                        searchParameters}, this.GetCustomerPricingItemsOperationCompleted, userState);
        }
        
        private void OnGetCustomerPricingItemsOperationCompleted(object arg) {
            if ((this.GetCustomerPricingItemsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerPricingItemsCompleted(this, new GetCustomerPricingItemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInvoiceReserved", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PortalSearchResultsOfInvoiceReserved GetInvoiceReserved(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            object[] results = this.Invoke("GetInvoiceReserved", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters});
            return ((PortalSearchResultsOfInvoiceReserved)(results[0]));
        }
        
        /// <remarks/>
        public void GetInvoiceReservedAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters) {
            this.GetInvoiceReservedAsync(currentUser, pagingParameters, sortParameters, searchParameters, null);
        }
        
        /// <remarks/>
        public void GetInvoiceReservedAsync(WebTrackUser currentUser, PagingParameters pagingParameters, SortParameters sortParameters, PortalSearchParameters searchParameters, object userState) {
            if ((this.GetInvoiceReservedOperationCompleted == null)) {
                this.GetInvoiceReservedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInvoiceReservedOperationCompleted);
            }
            this.InvokeAsync("GetInvoiceReserved", new object[] {
                        currentUser,
                        pagingParameters,
                        sortParameters,
                        searchParameters}, this.GetInvoiceReservedOperationCompleted, userState);
        }
        
        private void OnGetInvoiceReservedOperationCompleted(object arg) {
            if ((this.GetInvoiceReservedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInvoiceReservedCompleted(this, new GetInvoiceReservedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetInvoiceReservedDetails", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InvoiceReservedDetails[] GetInvoiceReservedDetails(int invoiceNum) {
            object[] results = this.Invoke("GetInvoiceReservedDetails", new object[] {
                        invoiceNum});
            return ((InvoiceReservedDetails[])(results[0]));
        }
        
        /// <remarks/>
        public void GetInvoiceReservedDetailsAsync(int invoiceNum) {
            this.GetInvoiceReservedDetailsAsync(invoiceNum, null);
        }
        
        /// <remarks/>
        public void GetInvoiceReservedDetailsAsync(int invoiceNum, object userState) {
            if ((this.GetInvoiceReservedDetailsOperationCompleted == null)) {
                this.GetInvoiceReservedDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInvoiceReservedDetailsOperationCompleted);
            }
            this.InvokeAsync("GetInvoiceReservedDetails", new object[] {
                        invoiceNum}, this.GetInvoiceReservedDetailsOperationCompleted, userState);
        }
        
        private void OnGetInvoiceReservedDetailsOperationCompleted(object arg) {
            if ((this.GetInvoiceReservedDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInvoiceReservedDetailsCompleted(this, new GetInvoiceReservedDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/GetGridConfiguration", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GridConfiguration[] GetGridConfiguration(string gridName) {
            object[] results = this.Invoke("GetGridConfiguration", new object[] {
                        gridName});
            return ((GridConfiguration[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGridConfigurationAsync(string gridName) {
            this.GetGridConfigurationAsync(gridName, null);
        }
        
        /// <remarks/>
        public void GetGridConfigurationAsync(string gridName, object userState) {
            if ((this.GetGridConfigurationOperationCompleted == null)) {
                this.GetGridConfigurationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGridConfigurationOperationCompleted);
            }
            this.InvokeAsync("GetGridConfiguration", new object[] {
                        gridName}, this.GetGridConfigurationOperationCompleted, userState);
        }
        
        private void OnGetGridConfigurationOperationCompleted(object arg) {
            if ((this.GetGridConfigurationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGridConfigurationCompleted(this, new GetGridConfigurationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/PullTransferDataFile", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PullTransferDataFile(string appArea, string filename) {
            object[] results = this.Invoke("PullTransferDataFile", new object[] {
                        appArea,
                        filename});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public void PullTransferDataFileAsync(string appArea, string filename) {
            this.PullTransferDataFileAsync(appArea, filename, null);
        }
        
        /// <remarks/>
        public void PullTransferDataFileAsync(string appArea, string filename, object userState) {
            if ((this.PullTransferDataFileOperationCompleted == null)) {
                this.PullTransferDataFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPullTransferDataFileOperationCompleted);
            }
            this.InvokeAsync("PullTransferDataFile", new object[] {
                        appArea,
                        filename}, this.PullTransferDataFileOperationCompleted, userState);
        }
        
        private void OnPullTransferDataFileOperationCompleted(object arg) {
            if ((this.PullTransferDataFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PullTransferDataFileCompleted(this, new PullTransferDataFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("WebTrackAuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webtrack.portal.example/PushTransferDataFile", RequestNamespace="http://webtrack.portal.example/", ResponseNamespace="http://webtrack.portal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PushTransferDataFile(string appArea, string filename, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] filedata) {
            this.Invoke("PushTransferDataFile", new object[] {
                        appArea,
                        filename,
                        filedata});
        }
        
        /// <remarks/>
        public void PushTransferDataFileAsync(string appArea, string filename, byte[] filedata) {
            this.PushTransferDataFileAsync(appArea, filename, filedata, null);
        }
        
        /// <remarks/>
        public void PushTransferDataFileAsync(string appArea, string filename, byte[] filedata, object userState) {
            if ((this.PushTransferDataFileOperationCompleted == null)) {
                this.PushTransferDataFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPushTransferDataFileOperationCompleted);
            }
            this.InvokeAsync("PushTransferDataFile", new object[] {
                        appArea,
                        filename,
                        filedata}, this.PushTransferDataFileOperationCompleted, userState);
        }
        
        private void OnPushTransferDataFileOperationCompleted(object arg) {
            if ((this.PushTransferDataFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PushTransferDataFileCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
