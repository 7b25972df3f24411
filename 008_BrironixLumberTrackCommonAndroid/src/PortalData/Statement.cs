namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class Statement
    {
        private int statementIdField;

        private int statementNumberField;


        private System.DateTime generatedDateTimeField;


        private decimal openingBalanceField;


        private decimal closingBalanceField;

        private bool openItemsStatementField;

        private int docsToSendField;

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

        public decimal OpeningBalance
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

        public decimal ClosingBalance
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

        public bool OpenItemsStatement
        {
            get
            {
                return this.openItemsStatementField;
            }
            set
            {
                this.openItemsStatementField = value;
            }
        }

        public int DocsToSend
        {
            get
            {
                return this.docsToSendField;
            }
            set
            {
                this.docsToSendField = value;
            }
        }
    }
}
