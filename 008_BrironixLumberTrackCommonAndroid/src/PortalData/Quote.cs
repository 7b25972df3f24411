namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class Quote
    {
        private int orderIdField;

        private int quoteNumberField;

        private string yourRefField;

        private System.DateTime dateCreatedField;

        private System.DateTime expiryDateField;

        private decimal goodsTotalField;

        private decimal vatTaxField;

        private decimal totalAmountField;

        private int noOfLinesField;

        private string salesRepNameField;

        private int branchIDField;

        private string branchNameField;

        public int OrderId
        {
            get
            {
                return this.orderIdField;
            }
            set
            {
                this.orderIdField = value;
            }
        }

        public int QuoteNumber
        {
            get
            {
                return this.quoteNumberField;
            }
            set
            {
                this.quoteNumberField = value;
            }
        }

        public string YourRef
        {
            get
            {
                return this.yourRefField;
            }
            set
            {
                this.yourRefField = value;
            }
        }

        public System.DateTime DateCreated
        {
            get
            {
                return this.dateCreatedField;
            }
            set
            {
                this.dateCreatedField = value;
            }
        }

        public System.DateTime ExpiryDate
        {
            get
            {
                return this.expiryDateField;
            }
            set
            {
                this.expiryDateField = value;
            }
        }

        public decimal GoodsTotal
        {
            get
            {
                return this.goodsTotalField;
            }
            set
            {
                this.goodsTotalField = value;
            }
        }

        public decimal VatTax
        {
            get
            {
                return this.vatTaxField;
            }
            set
            {
                this.vatTaxField = value;
            }
        }

        public decimal TotalAmount
        {
            get
            {
                return this.totalAmountField;
            }
            set
            {
                this.totalAmountField = value;
            }
        }

        public int NoOfLines
        {
            get
            {
                return this.noOfLinesField;
            }
            set
            {
                this.noOfLinesField = value;
            }
        }

        public string SalesRepName
        {
            get
            {
                return this.salesRepNameField;
            }
            set
            {
                this.salesRepNameField = value;
            }
        }

        public int BranchID
        {
            get
            {
                return this.branchIDField;
            }
            set
            {
                this.branchIDField = value;
            }
        }

        public string BranchName
        {
            get
            {
                return this.branchNameField;
            }
            set
            {
                this.branchNameField = value;
            }
        }
    }
}
