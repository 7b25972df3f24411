namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class StatementLine
    {

        private int statementIdField;

        private int statementNumberField;

        private System.DateTime generatedDateTimeField;

        private double openingBalanceField;

        private double closingBalanceField;

        private bool sendStatementEmailField;

        private bool sendStatementFaxField;

        public int StatementId
        {
            get
            {
                return this.statementIdField;
            }
            set
            {
                this.statementIdField = value;
            }
        }

        public int StatementNumber
        {
            get
            {
                return this.statementNumberField;
            }
            set
            {
                this.statementNumberField = value;
            }
        }

        public System.DateTime GeneratedDateTime
        {
            get
            {
                return this.generatedDateTimeField;
            }
            set
            {
                this.generatedDateTimeField = value;
            }
        }

        public double OpeningBalance
        {
            get
            {
                return this.openingBalanceField;
            }
            set
            {
                this.openingBalanceField = value;
            }
        }

        public double ClosingBalance
        {
            get
            {
                return this.closingBalanceField;
            }
            set
            {
                this.closingBalanceField = value;
            }
        }

        public bool SendStatementEmail
        {
            get
            {
                return this.sendStatementEmailField;
            }
            set
            {
                this.sendStatementEmailField = value;
            }
        }

        public bool SendStatementFax
        {
            get
            {
                return this.sendStatementFaxField;
            }
            set
            {
                this.sendStatementFaxField = value;
            }
        }
    }

}
