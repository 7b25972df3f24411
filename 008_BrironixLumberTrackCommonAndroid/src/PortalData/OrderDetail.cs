namespace Brironix.LumberTrack.Common.Android.PortalData {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.example/")]
    public class OrderDetail {
        
        private int orderIdField;
        
        private string orderNumberField;
        
        private string contactNameField;
        
        private string contactNumberField;
        
        private string invoiceAddressField;
        
        private string deliveryAddressField;
        
        private string orderStatusField;
        
        private string orderSubstatusField;
        
        private string customerRefField;
        
        private System.DateTime dateTimeCreatedField;
        
        private System.DateTime dateRequiredField;
        
        private decimal totalSellPriceField;
        
        private decimal totalVatField;
        
        private decimal totalAmountField;
        
        private int noOfLinesField;
        
        private string salesRepNameField;
        
        private int branchIdField;
        
        private string branchNameField;
        
        private string currencyCodeField;
        
        private Ord_Item[] linesField;
        
        public int OrderId {
            get {
                return this.orderIdField;
            }
            set {
                this.orderIdField = value;
            }
        }
        
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        public string ContactName {
            get {
                return this.contactNameField;
            }
            set {
                this.contactNameField = value;
            }
        }
        
        public string ContactNumber {
            get {
                return this.contactNumberField;
            }
            set {
                this.contactNumberField = value;
            }
        }
        
        public string InvoiceAddress {
            get {
                return this.invoiceAddressField;
            }
            set {
                this.invoiceAddressField = value;
            }
        }
        
        public string DeliveryAddress {
            get {
                return this.deliveryAddressField;
            }
            set {
                this.deliveryAddressField = value;
            }
        }
        
        public string OrderStatus {
            get {
                return this.orderStatusField;
            }
            set {
                this.orderStatusField = value;
            }
        }
        
        public string OrderSubstatus {
            get {
                return this.orderSubstatusField;
            }
            set {
                this.orderSubstatusField = value;
            }
        }
        
        public string CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
            }
        }
        
        public System.DateTime DateTimeCreated {
            get {
                return this.dateTimeCreatedField;
            }
            set {
                this.dateTimeCreatedField = value;
            }
        }
        
        public System.DateTime DateRequired {
            get {
                return this.dateRequiredField;
            }
            set {
                this.dateRequiredField = value;
            }
        }
        
        public decimal TotalSellPrice {
            get {
                return this.totalSellPriceField;
            }
            set {
                this.totalSellPriceField = value;
            }
        }
        
        public decimal TotalVat {
            get {
                return this.totalVatField;
            }
            set {
                this.totalVatField = value;
            }
        }
        
        public decimal TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        public int NoOfLines {
            get {
                return this.noOfLinesField;
            }
            set {
                this.noOfLinesField = value;
            }
        }
        
        public string SalesRepName {
            get {
                return this.salesRepNameField;
            }
            set {
                this.salesRepNameField = value;
            }
        }
        
        public int BranchId {
            get {
                return this.branchIdField;
            }
            set {
                this.branchIdField = value;
            }
        }
        
        public string BranchName {
            get {
                return this.branchNameField;
            }
            set {
                this.branchNameField = value;
            }
        }
        
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        public Ord_Item[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
    }
}
