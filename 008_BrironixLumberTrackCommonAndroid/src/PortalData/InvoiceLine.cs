namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class InvoiceLine
    {
        private string productCodeField;

        private string descriptionField;

        private decimal quantityField;

        private string quantityPerCodeField;

        private decimal priceField;

        private string pricePerCodeField;

        private decimal totalField;

        private decimal taxField;

        private decimal totalWeightField;

        public string ProductCode
        {
            get
            {
                return this.productCodeField;
            }
            set
            {
                this.productCodeField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public decimal Quantity
        {
            get
            {
                return this.quantityField;
            }
            set
            {
                this.quantityField = value;
            }
        }

        public string QuantityPerCode
        {
            get
            {
                return this.quantityPerCodeField;
            }
            set
            {
                this.quantityPerCodeField = value;
            }
        }

        public decimal Price
        {
            get
            {
                return this.priceField;
            }
            set
            {
                this.priceField = value;
            }
        }

        public string PricePerCode
        {
            get
            {
                return this.pricePerCodeField;
            }
            set
            {
                this.pricePerCodeField = value;
            }
        }

        public decimal Total
        {
            get
            {
                return this.totalField;
            }
            set
            {
                this.totalField = value;
            }
        }

        public decimal Tax
        {
            get
            {
                return this.taxField;
            }
            set
            {
                this.taxField = value;
            }
        }

        public decimal TotalWeight
        {
            get
            {
                return this.totalWeightField;
            }
            set
            {
                this.totalWeightField = value;
            }
        }
    }

}
