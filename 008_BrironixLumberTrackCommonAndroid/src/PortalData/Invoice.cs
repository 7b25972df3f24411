using System;

namespace Brironix.LumberTrack.Common.Android.PortalData
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webtrack.example/")]
    public class Invoice
    {

        private int invoiceIdField;

        private int invoiceNumberField;

        private int orderNumberField;

        private int orderIdField;

        private string yourRefField;

        private string unitRefField;

        private System.DateTime invoiceDateField;

        private System.DateTime dueDateField;

        private decimal goodsTotalField;

        private decimal vatTaxField;

        private decimal totalAmountField;

        private System.DateTime discDateField;

        private decimal discAmountField;

        private int noOfLinesField;

        private int branchIdField;

        private string branchNameField;

        private decimal appliedAmountField;

        private int paidField;

        private string shipDateField;

        private string lastShipLocationField;

        private int sightingIDField;

        private string carNumField;

        private string carStatusField;

        private string sCACField;

        private string rRJunField;

        private string destinationCityField;

        private string destinationStateField;

        private System.DateTime eventDateField;

        private string eventTimeField;

        private string eventStatusField;

        private string fleetIDField;

        private string locationCityField;

        private string locationStateField;

        private System.DateTime messageDateField;

        private string messageTimeField;

        private string reportingCarrierField;

        public int InvoiceId
        {
            get
            {
                return this.invoiceIdField;
            }
            set
            {
                this.invoiceIdField = value;
            }
        }

        public int InvoiceNumber
        {
            get
            {
                return this.invoiceNumberField;
            }
            set
            {
                this.invoiceNumberField = value;
            }
        }

        public int OrderNumber
        {
            get
            {
                return this.orderNumberField;
            }
            set
            {
                this.orderNumberField = value;
            }
        }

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

        public string UnitRef
        {
            get
            {
                return this.unitRefField;
            }
            set
            {
                this.unitRefField = value;
            }
        }

        public System.DateTime InvoiceDate
        {
            get
            {
                return this.invoiceDateField;
            }
            set
            {
                this.invoiceDateField = value;
            }
        }

        public System.DateTime DueDate
        {
            get
            {
                return this.dueDateField;
            }
            set
            {
                this.dueDateField = value;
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

        public System.DateTime DiscDate
        {
            get
            {
                return this.discDateField;
            }
            set
            {
                this.discDateField = value;
            }
        }

        public decimal DiscAmount
        {
            get
            {
                return this.discAmountField;
            }
            set
            {
                this.discAmountField = value;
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

        public int BranchId
        {
            get
            {
                return this.branchIdField;
            }
            set
            {
                this.branchIdField = value;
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

        public decimal AppliedAmount
        {
            get
            {
                return this.appliedAmountField;
            }
            set
            {
                this.appliedAmountField = value;
            }
        }

        public int Paid
        {
            get
            {
                return this.paidField;
            }
            set
            {
                this.paidField = value;
            }
        }

        public string ShipDate
        {
            get
            {
                return this.shipDateField;
            }
            set
            {
                this.shipDateField = value;
            }
        }

        public string LastShipLocation
        {
            get
            {
                return this.lastShipLocationField;
            }
            set
            {
                this.lastShipLocationField = value;
            }
        }

        public int SightingID
        {
            get
            {
                return this.sightingIDField;
            }
            set
            {
                this.sightingIDField = value;
            }
        }

        public string CarNum
        {
            get
            {
                return this.carNumField;
            }
            set
            {
                this.carNumField = value;
            }
        }

        public string CarStatus
        {
            get
            {
                return this.carStatusField;
            }
            set
            {
                this.carStatusField = value;
            }
        }

        public string SCAC
        {
            get
            {
                return this.sCACField;
            }
            set
            {
                this.sCACField = value;
            }
        }

        public string RRJun
        {
            get
            {
                return this.rRJunField;
            }
            set
            {
                this.rRJunField = value;
            }
        }

        public string DestinationCity
        {
            get
            {
                return this.destinationCityField;
            }
            set
            {
                this.destinationCityField = value;
            }
        }

        public string DestinationState
        {
            get
            {
                return this.destinationStateField;
            }
            set
            {
                this.destinationStateField = value;
            }
        }

        public System.DateTime EventDate
        {
            get
            {
                return this.eventDateField;
            }
            set
            {
                this.eventDateField = value;
            }
        }

        public string EventTime
        {
            get
            {
                return this.eventTimeField;
            }
            set
            {
                this.eventTimeField = value;
            }
        }

        public string EventStatus
        {
            get
            {
                return this.eventStatusField;
            }
            set
            {
                this.eventStatusField = value;
            }
        }

        public string FleetID
        {
            get
            {
                return this.fleetIDField;
            }
            set
            {
                this.fleetIDField = value;
            }
        }

        public string LocationCity
        {
            get
            {
                return this.locationCityField;
            }
            set
            {
                this.locationCityField = value;
            }
        }

        public string LocationState
        {
            get
            {
                return this.locationStateField;
            }
            set
            {
                this.locationStateField = value;
            }
        }

        public System.DateTime MessageDate
        {
            get
            {
                return this.messageDateField;
            }
            set
            {
                this.messageDateField = value;
            }
        }

        public string MessageTime
        {
            get
            {
                return this.messageTimeField;
            }
            set
            {
                this.messageTimeField = value;
            }
        }

        public string ReportingCarrier
        {
            get
            {
                return this.reportingCarrierField;
            }
            set
            {
                this.reportingCarrierField = value;
            }
        }
    }
}
