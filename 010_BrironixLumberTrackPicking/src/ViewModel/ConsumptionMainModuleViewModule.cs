/*
 * Loads one work order's header from a web endpoint and exposes its fields as bindable properties,
 * alongside label strings and visibility flags that raise PropertyChanged only when their value
 * changes. GetWorOrderInfo fetches the reply. When the reply has no errors, at least one header
 * and a first header whose status is not "C", it adopts the header list and binds the first header
 * as orderInfo; otherwise it clears the fields and records completion or the first error. Each
 * header property, such as RwoNum, Loc, Req or Status, reads and writes through orderInfo.
 * Swapping orderInfo therefore changes what those properties return without running their setters,
 * so the fetch raises change events for them by name afterwards. AutoTagReuse hands the current
 * work-order number to an auto-tag view model and keeps its message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/WorkOrders")]
    public class ConsumptionMainModuleViewModule : BaseViewModel, INotifyPropertyChanged
    {
        #region "INotify Elements"
        #region Definitions
        /// <summary>
        /// Backing fields for the label text of each header field, read and written only through
        /// the matching Def properties below.
        /// </summary>
        private string proddatedef;
        private string locdef;
        private string ordnumdef;
        private string clientdef;
        private string refnumdef;
        private string reqdatedef;
        private string remandef;
        private string machcenterdef;
        private string shiftdef;
        private string runnumdef;
        private string statusdef;
        #endregion

        #region Visible
        /// <summary>
        /// Backing fields for per-field visibility flags; all start false until something sets the
        /// matching Visible property.
        /// </summary>
        private bool proddatevisible;
        private bool locvisible;
        private bool ordnumvisible;
        private bool clientvisible;
        private bool refnumvisible;
        private bool reqdatevisible;
        private bool remanvisible;
        private bool machcentervisible;
        private bool shiftvisible;
        private bool runnumvisible;
        private bool statusvisible;

        /// <summary>
        /// Property for When Prod Date is visible
        /// </summary>
        public bool ProdDateVisible
        {
            get { return proddatevisible; }
            set
            {
                // An event is raised only on a real change, so setting false when the flag is
                // already false notifies no binding.
                if (proddatevisible != value)
                {
                    proddatevisible = value;
                    OnPropertyChanged("ProdDateVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Location is visible
        /// </summary>
        public bool LocationVisible
        {
            get { return locvisible; }
            set
            {
                if (locvisible != value)
                {
                    locvisible = value;
                    OnPropertyChanged("LocationVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Order Number is visible
        /// </summary>
        public bool OrdNumVisible
        {
            get { return ordnumvisible; }
            set
            {
                if (ordnumvisible != value)
                {
                    ordnumvisible = value;
                    OnPropertyChanged("OrdNumVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Client is visible
        /// </summary>
        public bool ClientVisible
        {
            get { return clientvisible; }
            set
            {
                if (clientvisible != value)
                {
                    clientvisible = value;
                    OnPropertyChanged("ClientVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Ref Number is visible
        /// </summary>
        public bool RefNumVisible
        {
            get { return refnumvisible; }
            set
            {
                if (refnumvisible != value)
                {
                    refnumvisible = value;
                    OnPropertyChanged("RefNumVisible");
                }
            }
        }

        /// <summary>
        /// Property for When Required Date is visible
        /// </summary>
        public bool ReqDateVisible
        {
            get { return reqdatevisible; }
            set
            {
                if (reqdatevisible != value)
                {
                    reqdatevisible = value;
                    OnPropertyChanged("ReqDateVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Reman is visible
        /// </summary>
        public bool RemanVisible
        {
            get { return remanvisible; }
            set
            {
                if (remanvisible != value)
                {
                    remanvisible = value;
                    OnPropertyChanged("RemanVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Machine Center is visible
        /// </summary>
        public bool MachCenterVisible
        {
            get { return machcentervisible; }
            set
            {
                if (machcentervisible != value)
                {
                    machcentervisible = value;
                    OnPropertyChanged("MachCenterVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Shift is visible
        /// </summary>
        public bool ShiftVisible
        {
            get { return shiftvisible; }
            set
            {
                if (shiftvisible != value)
                {
                    shiftvisible = value;
                    OnPropertyChanged("ShiftVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Run Number is visible
        /// </summary>
        public bool RunNumVisible
        {
            get { return runnumvisible; }
            set
            {
                if (runnumvisible != value)
                {
                    runnumvisible = value;
                    OnPropertyChanged("RunNumVisible");
                }
            }
        }

        /// <summary>
        /// Property for when Status is visible
        /// </summary>
        public bool StatusVisible
        {
            get { return statusvisible; }
            set
            {
                if (statusvisible != value)
                {
                    statusvisible = value;
                    OnPropertyChanged("StatusVisible");
                }
            }
        }
        #endregion

        #region "Definition Values"
        /// <summary>
        /// Property for Prodution Date Definition
        /// </summary>
        public string ProdDateDef
        {
            get { return proddatedef; }
            set
            {
                // String != compares values, so assigning the same text twice raises one event;
                // null and empty count as different, and moving from one to the other raises.
                if (proddatedef != value)
                {
                    proddatedef = value;
                    OnPropertyChanged("ProdDateDef");
                }
            }
        }

        /// <summary>
        /// Property for Location Definition
        /// </summary>
        public string LocationDef
        {
            get { return locdef; }
            set
            {
                if (locdef != value)
                {
                    locdef = value;
                    OnPropertyChanged("LocationDef");
                }
            }
        }

        /// <summary>
        /// Property for Order Number Definition
        /// </summary>
        public string OrdNumDef
        {
            get { return ordnumdef; }
            set
            {
                if (ordnumdef != value)
                {
                    ordnumdef = value;
                    OnPropertyChanged("OrdNumDef");
                }
            }
        }

        /// <summary>
        /// Property for Client Definition
        /// </summary>
        public string ClientDef
        {
            get { return clientdef; }
            set
            {
                if (clientdef != value)
                {
                    clientdef = value;
                    OnPropertyChanged("ClientDef");
                }
            }
        }

        /// <summary>
        /// Property for Reference Number Definition
        /// </summary>
        public string RefNumDef
        {
            get { return refnumdef; }
            set
            {
                if (refnumdef != value)
                {
                    refnumdef = value;
                    OnPropertyChanged("RefNumDef");
                }
            }
        }

        /// <summary>
        /// Property for Required Date Definition
        /// </summary>
        public string ReqDateDef
        {
            get { return reqdatedef; }
            set
            {
                if (reqdatedef != value)
                {
                    reqdatedef = value;
                    OnPropertyChanged("ReqDateDef");
                }
            }
        }

        /// <summary>
        /// Property for Reman Definition
        /// </summary>
        public string RemanDef
        {
            get { return remandef; }
            set
            {
                if (remandef != value)
                {
                    remandef = value;
                    OnPropertyChanged("RemanDef");
                }
            }
        }

        /// <summary>
        /// Property for Machine Center Definition
        /// </summary>
        public string MachCenterDef
        {
            get { return machcenterdef; }
            set
            {
                if (machcenterdef != value)
                {
                    machcenterdef = value;
                    OnPropertyChanged("MachCenterDef");
                }
            }
        }

        /// <summary>
        /// Property for Shift Definition
        /// </summary>
        public string ShiftDef
        {
            get { return shiftdef; }
            set
            {
                if (shiftdef != value)
                {
                    shiftdef = value;
                    OnPropertyChanged("ShiftDef");
                }
            }
        }

        /// <summary>
        /// Property for Run Number Definition
        /// </summary>
        public string RunNumDef
        {
            get { return runnumdef; }
            set
            {
                if (runnumdef != value)
                {
                    runnumdef = value;
                    OnPropertyChanged("RunNumDef");
                }
            }
        }

        /// <summary>
        /// Property for Status Definition
        /// </summary>
        public string StatusDef
        {
            get { return statusdef; }
            set
            {
                if (statusdef != value)
                {
                    statusdef = value;
                    OnPropertyChanged("StatusDef");
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Property for page title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// gets or sets a value indicating whether result is ok.
        /// </summary>
        public bool resultOK { get; set; }

        /// <summary>
        /// gets or sets the RWO Num
        /// </summary>
        public double RwoNum
        {
            // orderInfo is never null after construction, because the constructor assigns it and
            // the fetch only replaces it with a non-null header. The header getters can therefore
            // dereference it directly.
            get { return orderInfo.rwoNum; }
            set
            {
                if (orderInfo.rwoNum != value)
                {
                    // After a successful fetch orderInfo is the same object as WorkOrder[0], so
                    // this write also changes the first entry of WorkOrder.
                    orderInfo.rwoNum = value;
                    OnPropertyChanged("RwoNum");
                }
            }
        }

        /// <summary>
        /// Set by GetWorOrderInfo when the first returned header has status "C"; it raises no
        /// change event, so readers must check it after the fetch completes.
        /// </summary>
        public bool Completed { get; set; }

        /// <summary>
        /// gets or sets the Prod date
        /// </summary>
        public string ProdDate
        {
            get { return orderInfo.prodDate; }
            set
            {
                // Null and empty strings differ here, so ClearValues raises ProdDate even when the
                // header came back with a null date.
                if(orderInfo.prodDate != value)
                {
                    orderInfo.prodDate = value;
                    OnPropertyChanged("ProdDate");
                }
            }
        }

        /// <summary>
        /// gets or sets the Loc
        /// </summary>
        public string Loc
        {
            get { return orderInfo.loc; }
            set
            {
                if (orderInfo.loc != value)
                {
                    orderInfo.loc = value;
                    OnPropertyChanged("Loc");
                }
            }
        }

        /// <summary>
        /// gets or sets the order num
        /// </summary>
        public double OrderNum
        {
            // Compared as a double, so 0 and 0.0 count as equal and ClearValues raises no event
            // when the order number is already zero.
            get { return orderInfo.ordNum; }
            set
            {
                if (orderInfo.ordNum != value)
                {
                    orderInfo.ordNum = value;
                    OnPropertyChanged("OrderNum");
                }
            }
        }

        /// <summary>
        /// gets or sets the reference key
        /// </summary>
        public string MfgRef
        {
            get { return orderInfo.mfgRef; }
            set
            {
                if (orderInfo.mfgRef != value)
                {
                    orderInfo.mfgRef = value;
                    OnPropertyChanged("MfgRef");
                }
            }
        }

        /// <summary>
        /// gets or sets the client
        /// </summary>
        public string Client
        {
            get { return orderInfo.rwoCust; }
            set
            {
                if(orderInfo.rwoCust != value)
                {
                    orderInfo.rwoCust = value;
                    OnPropertyChanged("Client");
                }
            }
        }

        /// <summary>
        /// gets or sets the req date
        /// </summary>
        public object Req
        {
            // Returns either the stored date object or an empty string, which is why the property
            // is typed object. A missing header or date shows as blank text.
            get 
            {
                if (orderInfo == null)
                    return string.Empty;
                if (orderInfo?.requiredDate == null)
                    return string.Empty;
                else
                    return orderInfo?.requiredDate;
                
            }

            set
            {
                // Both sides are object, so != compares references; a freshly boxed DateTime.Today
                // is never the same reference, so ClearValues always passes this check and raises
                // Req.
                if (orderInfo?.requiredDate != value)
                {
                    // Ensures WorkOrder holds at least one entry before the write; it does not
                    // touch orderInfo, which is written next either way.
                    ValidateListOrderHeader();
                    // Stores the value as given, null included.
                    orderInfo.requiredDate = value ?? null;
                    OnPropertyChanged("Req");
                }
            }
        }

        /// <summary>
        /// gets or sets the reMan
        /// </summary>
        public string Reman
        {
            get { return orderInfo.rwoVendor; }
            set
            {
                if (orderInfo.rwoVendor != value)
                {
                    orderInfo.rwoVendor = value;
                    OnPropertyChanged("Reman");
                }
            }
        }

        /// <summary>
        /// gets or sets the machine center 
        /// </summary>
        public string MachinCenter
        {
            get { return orderInfo.machineCenter; }
            set
            {
                if (orderInfo.machineCenter != value)
                {
                    orderInfo.machineCenter = value;
                    OnPropertyChanged("MachinCenter");
                }
            }
        }

        /// <summary>
        /// gets or sets the shift
        /// </summary>
        public string Shift
        {
            get { return orderInfo.shift; }
            set
            {
                if (orderInfo.shift != value)
                {
                    orderInfo.shift = value;
                    OnPropertyChanged("Shift");
                }
            }
        }

        /// <summary>
        /// gets or sets the run
        /// </summary>
        public double Run
        {
            get { return orderInfo.rwoRunNumber; }
            set
            {
                if (orderInfo.rwoRunNumber != value)
                {
                    orderInfo.rwoRunNumber = value;
                    OnPropertyChanged("Run");
                }
            }
        }

        /// <summary>
        /// gets or sets the status.
        /// </summary>
        public string Status
        {
            // The fetch treats "C" in this field as a completed order and refuses to bind it.
            get { return orderInfo.rwoStatus; }
            set
            {
                if (orderInfo.rwoStatus != value)
                {
                    orderInfo.rwoStatus = value;
                    OnPropertyChanged("Status");
                }

            }
        }

        /// <summary>
        /// Property for Root Work Order
        /// </summary>
        public RootWorkOrder RootWorkOrder { get; set; }

        /// <summary>
        /// gets or sets the orderInfo data object.
        /// </summary>
        private OrderHeader orderInfo;

        /// <summary>
        ///  gets or sets the Error Message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Backing field for WOnum; AutoTagReuse reads this field directly instead of going through
        /// the property.
        /// </summary>
        private double woNum;
        /// <summary>
        /// gets or sets the RWO Num
        /// </summary>
        [QueryString("rwonum")]
        public double WOnum
        {
            get {return woNum; }
            set
            {
                if (woNum != value)
                {
                    woNum = value;
                    OnPropertyChanged("WOnum");
                }
            }
        }

        /// <summary>
        /// Auto Tag Message
        /// </summary>
        public string AutoTagMessage { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so ValidateListOrderHeader can call Any()
        /// before any fetch has run.
        /// </summary>
        public List<OrderHeader> WorkOrder { get; set; } = new List<OrderHeader>();

        /// <summary>
        /// orderInfo must be assigned here, before any binding reads a header property, because
        /// those getters dereference it without a null check.
        /// </summary>
        public ConsumptionMainModuleViewModule()
        {
            Title = "Select WO#";

            orderInfo = new Brironix.LumberTrack.Picking.Model.JSON.OrderHeader();
        }

        /// <summary>
        /// Clears all fields
        /// </summary>
        public void ClearValues()
        {
            // Each reset goes through its property setter, so every field that actually changes
            // raises its own event. Req receives today's date rather than an empty value.
            RwoNum = 0;
            ProdDate = string.Empty;
            Loc = string.Empty;
            OrderNum = 0;
            MfgRef = string.Empty;
            Client = string.Empty;
            Req = DateTime.Today;
            Reman = string.Empty;
            MachinCenter = string.Empty;
            Shift = string.Empty;
            Run = 0;
            Status = string.Empty;
            // RwoNum was just set to 0, so WOnum becomes 0 as well; a nonzero WOnum therefore
            // raises a change.
            WOnum = Convert.ToInt32(RwoNum);

        }

        /// <summary>
        /// Adds an empty OrderHeader when the WorkOrder list is empty.
        /// </summary>
        public void ValidateListOrderHeader()
        {
            // Adds a single blank header only when the list is empty, so repeated calls leave a
            // list of one or more entries unchanged.
            if (WorkOrder.Any() == false)
                WorkOrder.Add(new OrderHeader
                {
                    rwoNum = 0,
                    prodDate = string.Empty,
                    loc = string.Empty,
                    ordNum = 0,
                    mfgRef = string.Empty,
                    rwoCust = string.Empty,
                    requiredDate = null,
                    rwoVendor = string.Empty,
                    machineCenter = string.Empty,
                    shift = string.Empty,
                    rwoRunNumber = 0,
                    rwoStatus = string.Empty
                });
        }

        /// <summary>
        /// Fetches the work order and updates orderInfo, WorkOrder, WOnum, the result flags and
        /// ErrorMessage from the reply.
        /// </summary>
        public async System.Threading.Tasks.Task GetWorOrderInfo()
        {
            var root = new RootWorkOrder();
            // The flags and message are reset first, so a failed call never leaves a previous
            // call's success, completion or error visible.
            resultOK = false;
            Completed = false;
            ErrorMessage = null;
            try
            {
                using (var request = new HttpRequest(Uri, null))
                {
                    try
                    {
                        root = await request.GetAsync<RootWorkOrder>();
                        // For example, a reply with no errors and one header of status "O" is
                        // bound. The same reply with status "C" goes to the else branch. A null
                        // root also falls through, because null compared with 0 is false.
                        if (root?.errors.Count == 0  && root.WorkOrders?.OrderHeader?.Any() == true && root.WorkOrders.OrderHeader[0].rwoStatus != "C")
                        {
                            // The reply's list replaces WorkOrder outright, and its first entry
                            // becomes the object every header property reads and writes.
                            WorkOrder = root.WorkOrders.OrderHeader;
                            orderInfo = WorkOrder[0];
                            // Copying rwoNum into WOnum raises WOnum's own change event when the
                            // number differs.
                            WOnum = orderInfo.rwoNum;
                            resultOK = true;
                        }
                        else
                        {
                            // orderInfo may still be the header bound by an earlier successful
                            // fetch, so clearing writes blanks into that object, which is also
                            // that earlier list's first entry.
                            ClearValues();
                            // Completed is decided from the first header alone. A reply with
                            // errors and a "C" header sets both Completed and ErrorMessage.
                            if (root?.WorkOrders?.OrderHeader?.FirstOrDefault()?.rwoStatus == "C")
                                Completed = true;
                            // Only the first error's message is kept.
                            if(root?.errors?.Count > 0)
                                ErrorMessage = root.errors[0]._errorMsg;
                        }
                    }
                    catch (PickingRemoteException)
                    {
                        ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                    }

                    // The inner catch absorbs PickingRemoteException after resetting the app, so
                    // these lines run after success, failure or that exception. RootWorkOrder is
                    // then whatever root held at that point.
                    RootWorkOrder = root;
                    // Events are raised by name here because swapping orderInfo bypasses the
                    // setters that would normally raise them.
                    OnPropertyChanged("Loc");
                    OnPropertyChanged("MachinCenter");
                    OnPropertyChanged("Status");
                    OnPropertyChanged("ProdDate");
                    OnPropertyChanged("Req");
                    OnPropertyChanged("OrderNum");
                    OnPropertyChanged("MfgRef");
                    OnPropertyChanged("Client");
                    OnPropertyChanged("Reman");
                    OnPropertyChanged("Shift");
                    OnPropertyChanged("Run");
                }
            }
            catch (AggregateException ax)
            {
                // The same app reset happens when a PickingRemoteException arrives wrapped in an
                // AggregateException. Any other AggregateException ends the call quietly, and
                // exceptions of other types propagate to the caller.
                if (ax.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds the double to the nearest integer, with ties going to the even
        /// number, so 12.5 becomes 12 and 13.5 becomes 14.
        /// </summary>
        public void AutoTagReuse()
        {
            ConsumptionAutoTagViewModel autotags = new ConsumptionAutoTagViewModel(Convert.ToInt32(woNum));
            // Only the message is kept; the auto-tag view model itself is not stored.
            AutoTagMessage = autotags.AutoTagMessage;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass property names as string literals, so renaming a property means updating
        /// every matching string or bindings stop refreshing.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
      
    }
}
