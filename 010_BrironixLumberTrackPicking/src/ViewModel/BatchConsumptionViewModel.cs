/*
 * Backs the form that creates or relocates work order headers in the WorkOrderTags table of
 * LumberTrackPicking.db. The constructor loads the location and sub-location choices synchronously
 * and defaults StartedDate to today. InsertWorkOrders and UpdateWO both run on a background task
 * and call ValidateRow against the bound WONumber and Location properties. They report through
 * MessageInsert or MessageUpdate, which the caller reads after the returned task completes. A
 * successful insert clears the form fields.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Interfaces;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchConsumptionViewModel : INotifyPropertyChanged
    {
        private string woNumber;
        /// <summary>
        /// Resolved once in the constructor and used by every query and statement below.
        /// </summary>
        private ILocalBase LocalDB;
        private bool enabled;
        private string location;
        private string tagNumber;
        private string subLoc;
        private string starteddate;
        private List<WorkOrderTags> workOrderList;

        public string WONumber
        {
            get { return woNumber; }
            set
            {
                if (woNumber != value)
                {
                    woNumber = value;
                    OnPropertyChanged("WONumber");
                }
            }
        }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }
        public string Location
        {
            get { return location; }
            set
            {
                if (location != value)
                {
                    location = value;
                    OnPropertyChanged("Location");
                }
            }
        }
        public string TagNumber
        {
            get { return tagNumber; }
            set
            {
                if (tagNumber != value)
                {
                    tagNumber = value;
                    OnPropertyChanged("TagNumber");
                }
            }
        }
        public string SubLoc
        {
            get { return subLoc; }
            set
            {
                if (subLoc != value)
                {
                    subLoc = value;
                    OnPropertyChanged("SubLoc");
                }
            }
        }
        /// <summary>
        /// Set by InsertWorkOrders and UpdateWO respectively; neither message raises a change
        /// notification.
        /// </summary>
        public string MessageInsert { get; set; }
        public string MessageUpdate { get; set; }
        public string StartedDate
        {
            get { return starteddate; }
            set
            {
                if (starteddate != value)
                {
                    starteddate = value;
                    OnPropertyChanged("StartedDate");
                }
            }
        }

        public List<WorkOrderTags> WorkOrderList
        {
            get { return workOrderList; }
            set
            {
                if (workOrderList != value)
                {
                    workOrderList = value;
                    OnPropertyChanged("WorkOrderList");
                }
            }
        }
        public ObservableCollection<String> Items { get; set; }
        public ObservableCollection<String> SubLocItems { get; set; }
        public List<ItemsCustom> ItemsCust { get; set; }

        public BatchConsumptionViewModel()
        {
            LocalDB = DependencyService.Get<ILocalBase>();
            Enabled = true;
            // Defaults to today as year-month-day with dashes; InsertWorkOrders writes this string
            // unchanged.
            StartedDate = DateTime.Today.ToString("yyyy-MM-dd");
            // .Result blocks the constructor until the location list has loaded.
            Items = DependencyService.Get<IDependencyCodesMasterActions>().LoadLocation().Result;
            ItemsCust = new List<ItemsCustom>();
            int LocID = 0;
            // LocID counts from 1, so the third location gets LocID 3.
            foreach (var itemLoc in Items)
            {
                LocID++;
                ItemsCust.Add(new ItemsCustom() { Loc = itemLoc, LocID = LocID });
            }
            SubLocItems = DependencyService.Get<IDependencyCodesMasterActions>().LoadSubLoc().Result;
        }

        public Task<bool> InsertWorkOrders()
        {
            return Task.Run(delegate
            {
                bool result;

                // ValidateRow reads WONumber and Location from the properties, so the caller must
                // set them before this call.
                if (ValidateRow())
                {
                    String insertQuery = "Insert into WorkOrderTags (WONumber, Location, SubLoc, StartedDate, StVal) Values (";
                    // Every new header starts with StVal 'W'.
                    insertQuery += "?, ?, ?, ?,'W')";

                    // A null SubLoc or StartedDate is written as an empty string, while WONumber
                    // and Location go in as they are.
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", insertQuery, WONumber, Location, SubLoc ?? string.Empty, StartedDate ?? string.Empty);
                    result = true;
                    // Built before ClearValues so the message still carries the work order number.
                    MessageInsert = "Work Order #: " + WONumber + " successfully added.";
                    ClearValues();
                }
                else
                {
                    result = false;
                    MessageInsert = "Work Order " + WONumber + " already exists for " + Location + " location.";
                }
                return result;
            });
        }

        /// <summary>
        /// Moves work order WO from OldLoc to NewLoc in both WorkOrderTags and Tags. The duplicate
        /// check uses the WONumber and Location properties rather than these arguments, so the
        /// caller sets them to the work order and its new location first. SubLoc also comes from
        /// its property.
        /// </summary>
        public Task<bool> UpdateWO(string NewLoc, string OldLoc, string WO)
        {
            return Task.Run(delegate
            {
                bool result;

                try
                {
                    if (ValidateRow())
                    {
                        var updQueryWOTags = "Update WorkOrderTags Set Location = ?, SubLoc = ? Where WONumber = ? and Location = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", updQueryWOTags, NewLoc, SubLoc ?? string.Empty, WO, OldLoc);

                        // Re-keys that order's tag rows to the new location so they stay with the
                        // header moved just above. Both statements match on OldLoc, so their order
                        // does not change which rows are updated.
                        var updQueryTags = "Update Tags Set Location = ? Where WONumber = ? and Location = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", updQueryTags, NewLoc, WO, OldLoc);
                        
                        result = true;
                        MessageUpdate = "Work Order #: " + WONumber + " successfully modified.";
                    }
                    else
                    {
                        result = false;
                        MessageUpdate = "Work Order #:" + WONumber + " already exists for " + Location + " location.";
                    }

                }
                catch
                {
                    // The two updates run as separate statements, so if the second throws, the
                    // header has already moved while its tags have not, and the result is still
                    // false.
                    result = false;
                    MessageUpdate = "An error occurred trying to update Work Order #: " + WONumber + ".";
                }
                return result;
            });
        }

        /// <summary>
        /// Returns false when any WorkOrderTags row has the same work order number and the same
        /// location after trimming and upper-casing. The whole table is loaded into WorkOrderList
        /// for the check.
        /// </summary>
        public bool ValidateRow()
        {
            bool result = true;

            Func<WorkOrderTags, bool> filter = (WorkOrderTags w) =>
            {
                return true;
            };

            WorkOrderList = LocalDB.ExecuteQuery<WorkOrderTags>("LumberTrackPicking.db", filter);

            // The number comparison is on text, so a WONumber of "0123" or " 123" does not match a
            // stored 123, whose ToString is "123". A null Location throws on Trim as soon as a
            // row's number matches.
            var isEqual = WorkOrderList.Any(x => x.WONumber.ToString() == WONumber && x.Location.Trim().ToUpper() == Location.Trim().ToUpper());
            if (isEqual)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Each setter raises its notification only if the value actually changes to empty.
        /// </summary>
        public void ClearValues()
        {
            WONumber = string.Empty;
            Location = string.Empty;
            SubLoc = string.Empty;
            StartedDate = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
