namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class QuoteDetail
    {
        private System.DateTime quoteDateField;

        private string invoiceAddressField;

        private string deliveryAddressField;

        private QuoteLine[] linesField;

        public System.DateTime QuoteDate
        {
            get
            {
                return this.quoteDateField;
            }
            set
            {
                this.quoteDateField = value;
            }
        }

        public string InvoiceAddress
        {
            get
            {
                return this.invoiceAddressField;
            }
            set
            {
                this.invoiceAddressField = value;
            }
        }

        public string DeliveryAddress
        {
            get
            {
                return this.deliveryAddressField;
            }
            set
            {
                this.deliveryAddressField = value;
            }
        }

        public QuoteLine[] Lines
        {
            get
            {
                return this.linesField;
            }
            set
            {
                this.linesField = value;
            }
        }
    }
}
