using System;

namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class StatementRequest
    {
        private string custField;

        private int statementIdField;

        private bool sendInterimStatementField;

        private bool emailStatementField;

        private bool faxStatementField;

        public string cust
        {
            get
            {
                return this.custField;
            }
            set
            {
                this.custField = value;
            }
        }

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

        public bool SendInterimStatement
        {
            get
            {
                return this.sendInterimStatementField;
            }
            set
            {
                this.sendInterimStatementField = value;
            }
        }

        public bool EmailStatement
        {
            get
            {
                return this.emailStatementField;
            }
            set
            {
                this.emailStatementField = value;
            }
        }

        public bool FaxStatement
        {
            get
            {
                return this.faxStatementField;
            }
            set
            {
                this.faxStatementField = value;
            }
        }
    }

}
