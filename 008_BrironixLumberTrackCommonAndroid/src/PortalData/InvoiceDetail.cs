namespace Brironix.LumberTrack.Common.Android.PortalData {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://webtrack.example/")]
    public class InvoiceDetail {
        
        private System.DateTime invoiceDateField;
        
        private System.DateTime dueDateField;
        
        private string invoiceAddressField;
        
        private string deliveryAddressField;
        
        private decimal discountField;
        
        private string paymentTermsCodeField;
        
        private string paymentTermsNameField;
        
        private int orderNumberField;
        
        private int shipmentNumberField;
        
        private InvoiceLine[] linesField;
        
        public System.DateTime InvoiceDate {
            get {
                return this.invoiceDateField;
            }
            set {
                this.invoiceDateField = value;
            }
        }
        
        public System.DateTime DueDate {
            get {
                return this.dueDateField;
            }
            set {
                this.dueDateField = value;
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
        
        public decimal Discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
            }
        }
        
        public string PaymentTermsCode {
            get {
                return this.paymentTermsCodeField;
            }
            set {
                this.paymentTermsCodeField = value;
            }
        }
        
        public string PaymentTermsName {
            get {
                return this.paymentTermsNameField;
            }
            set {
                this.paymentTermsNameField = value;
            }
        }
        
        public int OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        public int ShipmentNumber {
            get {
                return this.shipmentNumberField;
            }
            set {
                this.shipmentNumberField = value;
            }
        }
        
        public InvoiceLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
    }
}
