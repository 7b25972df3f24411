/*
 * Loads one truck inspection for a shipment, lets the user mark six checks, and saves the result.
 * The constructor waits for a GET sent through HttpRequest on Uri and copies the first returned
 * inspection into bindable properties. Each of the six check properties turns its value into a
 * bool flag, which is true only when the value's text is exactly "PASS". SetInspectionInfo turns
 * the flags back into "PASS" or "FAIL" on the insp record, then hands that record to
 * SaveInspectionInfoViewModel. insp exists only when the load reported no errors, so
 * SetInspectionInfo relies on a successful construction.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TruckInspection;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/TruckInspection")]
    public class PickingTruckInspectionViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The reply from the constructor's load; whether its errors list is empty decides which
        /// branch the constructor takes.
        /// </summary>
        private RootInspection RootInspection { get; set; }

        /// <summary>
        /// When the load succeeds, this is also parsed with Double.Parse into insp.shpnum, so it
        /// must then be numeric text: "1042" gives 1042.0, and non-numeric text throws
        /// FormatException.
        /// </summary>
        [QueryString("shpnum")]
        public string ShipmentNumber { get; set; }

        /// <summary>
        /// Parsed into insp.ordnum in the same way as ShipmentNumber.
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// The record handed to the save; it is created only on the constructor's no-error branch
        /// and stays null otherwise.
        /// </summary>
        Brironix.LumberTrack.Picking.Model.JSON.TruckInspection.TruckInspection insp;

        private object owp;
        /// <summary>
        /// The setter compares object references, so a different instance with the same text still
        /// counts as a change and raises the event. The text "PASS" sets OWPTagged to true;
        /// anything else, such as "pass" or "FAIL", sets it to false.
        /// </summary>
        public object tiOutsideWallPanels
        {
            get { return owp; }
            set
            {
                if (owp != value)
                {
                    owp = value;
                    OnPropertyChanged("tiOutsideWallPanels");
                    if (owp.ToString() == "PASS")
                    {
                        OWPTagged = true;
                    }
                    else
                        OWPTagged = false;

                }
            }
        }

        private object iwp;
        /// <summary>
        /// Same PASS-to-flag rule as tiOutsideWallPanels, driving IWPTagged.
        /// </summary>
        public object tiInsideWallPanels
        {
            get { return iwp; }
            set
            {
                if (iwp != value)
                {
                    iwp = value;
                    OnPropertyChanged("tiInsideWallPanels");
                    if (iwp.ToString() == "PASS")
                    {
                        IWPTagged = true;
                    }
                    else
                        IWPTagged = false;
                }
            }
        }

        private object insidefloor;
        /// <summary>
        /// Same PASS-to-flag rule, driving IFTagged.
        /// </summary>
        public object tiInsideFloor
        {
            get { return insidefloor; }
            set
            {
                if (insidefloor != value)
                {
                    insidefloor = value;
                    OnPropertyChanged("tiInsideFloor");
                    if (insidefloor.ToString() == "PASS")
                    {
                        IFTagged = true;
                    }
                    else
                        IFTagged = false;
                }
            }
        }


        private object axels;
        /// <summary>
        /// Same PASS-to-flag rule, driving SATagged.
        /// </summary>
        public object tiSlidingAxels
        {
            get { return axels; }
            set
            {
                if (axels != value)
                {
                    axels = value;
                    OnPropertyChanged("tiSlidingAxels");
                    if (axels.ToString() == "PASS")
                    {
                        SATagged = true;
                    }
                    else
                        SATagged = false;
                }
            }
        }

        private object drwf;
        /// <summary>
        /// Same PASS-to-flag rule, driving DRWFTagged.
        /// </summary>
        public object tiDryRunWithForklift
        {
            get { return drwf; }
            set
            {
                if (drwf != value)
                {
                    drwf = value;
                    OnPropertyChanged("tiDryRunWithForklift");
                    if (drwf.ToString() == "PASS")
                    {
                        DRWFTagged = true;
                    }
                    else
                        DRWFTagged = false;
                }
            }
        }

        private object loadable;
        /// <summary>
        /// Same PASS-to-flag rule, driving loadTagged.
        /// </summary>
        public object tiLoadable
        {
            get { return loadable; }
            set
            {
                if (loadable != value)
                {
                    loadable = value;
                    OnPropertyChanged("tiLoadable");
                    if (loadable.ToString() == "PASS")
                    {
                        loadTagged = true;
                    }
                    else
                        loadTagged = false;
                }
            }
        }

        private object year;
        /// <summary>
        /// Has no flag; SetInspectionInfo copies it into insp unchanged.
        /// </summary>
        public object tiTrailerYear
        {
            get { return year; }
            set
            {
                if (year != value)
                {
                    year = value;
                    OnPropertyChanged("tiTrailerYear");
                }
            }
        }

        private object comment;
        /// <summary>
        /// Has no flag; it is copied into insp unchanged on save.
        /// </summary>
        public object tiComments
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    OnPropertyChanged("tiComments");
                }
            }
        }




        private bool owptagged;
        /// <summary>
        /// SetInspectionInfo reads this flag and writes "PASS" when it is true and "FAIL" when it
        /// is false. A check loaded as something other than "PASS" is therefore saved as "FAIL"
        /// unless the flag is changed.
        /// </summary>
        public bool OWPTagged
        {
            get { return owptagged; }
            set
            {
                if (owptagged != value)
                {
                    owptagged = value;
                    OnPropertyChanged("OWPTagged");
                }
            }
        }

        private bool iwptagged;
        public bool IWPTagged
        {
            get { return iwptagged; }
            set
            {
                if (iwptagged != value)
                {
                    iwptagged = value;
                    OnPropertyChanged("IWPTagged");
                }
            }
        }

        private bool iftagged;
        public bool IFTagged
        {
            get { return iftagged; }
            set
            {
                if (iftagged != value)
                {
                    iftagged = value;
                    OnPropertyChanged("IFTagged");
                }
            }
        }

        private bool satagged;
        public bool SATagged
        {
            get { return satagged; }
            set
            {
                if (satagged != value)
                {
                    satagged = value;
                    OnPropertyChanged("SATagged");
                }
            }
        }

        private bool drwftagged;
        public bool DRWFTagged
        {
            get { return drwftagged; }
            set
            {
                if (drwftagged != value)
                {
                    drwftagged = value;
                    OnPropertyChanged("DRWFTagged");
                }
            }
        }

        private bool loadtagged;
        public bool loadTagged
        {
            get { return loadtagged; }
            set
            {
                if (loadtagged != value)
                {
                    loadtagged = value;
                    OnPropertyChanged("loadTagged");
                }
            }
        }

        /// <summary>
        /// Set only by SetInspectionInfo; it is false when the save reply carries any error.
        /// </summary>
        public bool InspectionSaved { get; set; }
        /// <summary>
        /// Holds the first load error after the constructor, or the save view model's message after
        /// SetInspectionInfo; its setter raises no change event.
        /// </summary>
        public string ResultMessage { get; set; }
        /// <summary>
        /// Blocks on GetItems().Result until the fetch finishes. It assigns through the properties
        /// rather than the fields so that each check's tag flag is derived from the loaded value,
        /// and it uses only index 0 of the returned inspections.
        /// </summary>
        public PickingTruckInspectionViewModel(string shipmentNumber, string orderNumber)
        {
            ShipmentNumber = shipmentNumber;
            OrderNumber = orderNumber;
            RootInspection = GetItems().Result;
            if (RootInspection.errors.Count == 0)
            {
                tiOutsideWallPanels = RootInspection.TruckInspections.TruckInspection[0].tiOutsideWallPanels;
                tiInsideWallPanels = RootInspection.TruckInspections.TruckInspection[0].tiInsideWallPanels;
                tiInsideFloor = RootInspection.TruckInspections.TruckInspection[0].tiInsideFloor;
                tiSlidingAxels = RootInspection.TruckInspections.TruckInspection[0].tiSlidingAxels;
                tiDryRunWithForklift = RootInspection.TruckInspections.TruckInspection[0].tiDryRunWithForklift;
                tiLoadable = RootInspection.TruckInspections.TruckInspection[0].tiLoadable;
                tiTrailerYear = RootInspection.TruckInspections.TruckInspection[0].tiTrailerYear;
                tiComments = RootInspection.TruckInspections.TruckInspection[0].tiComments;
                // insp starts as a copy of the loaded values plus the numeric shipment and order
                // numbers, so the save carries both keys.
                insp = new Brironix.LumberTrack.Picking.Model.JSON.TruckInspection.TruckInspection();
                insp.tiOutsideWallPanels = tiOutsideWallPanels;
                insp.tiInsideWallPanels = tiInsideWallPanels;
                insp.tiInsideFloor = tiInsideFloor;
                insp.tiSlidingAxels = tiSlidingAxels;
                insp.tiDryRunWithForklift = tiDryRunWithForklift;
                insp.tiLoadable = tiLoadable;
                insp.tiTrailerYear = tiTrailerYear;
                insp.tiComments = tiComments;
                insp.shpnum = Double.Parse(ShipmentNumber);
                insp.ordnum = Double.Parse(OrderNumber);
            }

            else
            {
                // Only the first error's message is kept. HasErrors is set only here, so it stays
                // false after a successful load.
                ResultMessage = RootInspection.errors[0]._errorMsg;
                HasErrors = true;
            }


        }

        public bool HasErrors { get; set; }
        /// <summary>
        /// Runs the GET on the thread pool and starts from an empty RootInspection. When an
        /// AggregateException is caught, the caller receives that empty object, and the app is
        /// reset through ILumberTrackApp if any inner exception is a PickingRemoteException. Other
        /// exception types are not caught and come out of the task.
        /// </summary>
        private Task<RootInspection> GetItems()
        {
            return Task.Run(async () =>
            {
                var rootInsp = new RootInspection();
                try
                {
                    using (var client = new HttpRequest(Uri))
                    {
                        rootInsp = await client.GetAsync<RootInspection>();
                    }
                }
                catch (AggregateException e)
                {
                    if (e.InnerExceptions.Where(w => w is PickingRemoteException).Any()) ((ILumberTrackApp)App.Current).Reset();
                }
                return rootInsp;
            });
        }

        /// <summary>
        /// Needs insp from a successful constructor run. Each flag becomes "PASS" when true and
        /// "FAIL" when false.
        /// </summary>
        public void SetInspectionInfo()
        {
            if (OWPTagged)
                insp.tiOutsideWallPanels = "PASS";
            else
                insp.tiOutsideWallPanels = "FAIL";

            if (IWPTagged)
                insp.tiInsideWallPanels = "PASS";
            else
                insp.tiInsideWallPanels = "FAIL";

            if (IFTagged)
                insp.tiInsideFloor = "PASS";
            else
                insp.tiInsideFloor = "FAIL";

            if (SATagged)
                insp.tiSlidingAxels = "PASS";
            else
                insp.tiSlidingAxels = "FAIL";
            if (DRWFTagged)
                insp.tiDryRunWithForklift = "PASS";
            else
                insp.tiDryRunWithForklift = "FAIL";

            if (loadTagged)
                insp.tiLoadable = "PASS";
            else
                insp.tiLoadable = "FAIL";

            // Year and comments are copied as they stand, without conversion.
            insp.tiTrailerYear = tiTrailerYear;
            insp.tiComments = tiComments;

            // The save outcome is read from this object straight after it is constructed: any
            // error in RootSaveInsp makes InspectionSaved false, and its ResultMessage is copied.
            var Inspection = new SaveInspectionInfoViewModel(insp);

            if(Inspection.RootSaveInsp.errors.Count > 0)
                InspectionSaved = false;
            else
                InspectionSaved = true;
            ResultMessage = Inspection.ResultMessage;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Property names are passed as literal strings, so each one must match its property's name
        /// for bindings to refresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
