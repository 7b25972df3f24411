namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class QuoteLine
    {
        private int lineNumberField;

        private string productCodeField;

        private string descriptionField;

        private string quantityTallyField;

        private decimal quantityField;

        private string quantityPerField;

        private decimal unitSellPriceField;

        private string pricePerField;

        private decimal totalPriceField;

        public int LineNumber
        {
            get
            {
                return this.lineNumberField;
            }
            set
            {
                this.lineNumberField = value;
            }
        }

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

        public string QuantityTally
        {
            get
            {
                return this.quantityTallyField;
            }
            set
            {
                this.quantityTallyField = value;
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

        public string QuantityPer
        {
            get
            {
                return this.quantityPerField;
            }
            set
            {
                this.quantityPerField = value;
            }
        }

        public decimal UnitSellPrice
        {
            get
            {
                return this.unitSellPriceField;
            }
            set
            {
                this.unitSellPriceField = value;
            }
        }

        public string PricePer
        {
            get
            {
                return this.pricePerField;
            }
            set
            {
                this.pricePerField = value;
            }
        }

        public decimal TotalPrice
        {
            get
            {
                return this.totalPriceField;
            }
            set
            {
                this.totalPriceField = value;
            }
        }
    }
}
