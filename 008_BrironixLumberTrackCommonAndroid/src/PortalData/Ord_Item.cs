namespace Brironix.LumberTrack.Common.Android.PortalData {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webtrack.example/")]
    public class Ord_Item {
        
        private string productCodeField;
        
        private string descriptionField;
        
        private string quantityTallyField;
        
        private decimal quantityField;
        
        private string qtyPerField;
        
        private decimal unitSellPriceField;
        
        private string pricePerField;
        
        public string ProductCode {
            get {
                return this.productCodeField;
            }
            set {
                this.productCodeField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string QuantityTally {
            get {
                return this.quantityTallyField;
            }
            set {
                this.quantityTallyField = value;
            }
        }
        
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public string QtyPer {
            get {
                return this.qtyPerField;
            }
            set {
                this.qtyPerField = value;
            }
        }
        
        public decimal UnitSellPrice {
            get {
                return this.unitSellPriceField;
            }
            set {
                this.unitSellPriceField = value;
            }
        }
        
        public string PricePer {
            get {
                return this.pricePerField;
            }
            set {
                this.pricePerField = value;
            }
        }
    }
}
