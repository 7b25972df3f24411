/*
 * Bindable view of a work order with its location, totals, start date and several label strings.
 * Every setter compares the new value with its backing field, and only when they differ does it
 * store the value and call OnPropertyChanged with the property's name as a literal string. Bound
 * views therefore refresh only on real changes, and setting properties in a different order
 * changes the order of notifications.
 */
using System.ComponentModel;

namespace Brironix.LumberTrack.Common.ORM
{
    public class WorkOrderTagsCust : INotifyPropertyChanged
    {
        #region private fields

        /// <summary>
        /// Assigning these backing fields directly inside the class raises nothing, so bound views
        /// keep showing the old value.
        /// </summary>
        int wonum;
        string loc;
        int totalTags;
        int locid;
        string subloc;
        string stdate;
        string stlab;
        string stval;
        string loclab;
        string labelTotalTags;
        string startedlab;
        string orderlab;

        #endregion

        #region public properties

        // WoNumber
        public int WONumber
        {
            get
            {
                return wonum;
            }
            set
            {
                // Ints compare by value; since the field starts at 0, setting 0 on a new instance
                // raises no event.
                if (wonum != value)
                {
                    wonum = value;
                    // Each literal must match its property name exactly; if a property is renamed
                    // without updating its literal, listeners for the new name are not told of
                    // changes.
                    OnPropertyChanged("WONumber");
                }
            }
        }

        // Location
        public string Location
        {
            get
            {
                return loc;
            }
            set
            {
                // String comparison is ordinal and case-sensitive, so changing "a" to "A"
                // notifies, and so does changing null to an empty string.
                if (loc != value)
                {
                    loc = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        // TotalTags
        public int TotalTags
        {
            get
            {
                return totalTags;
            }
            set
            {
                // TotalTags is only stored and never counted here; callers supply the total and
                // keep it current.
                if (totalTags != value)
                {
                    totalTags = value;
                    OnPropertyChanged("TotalTags");
                }
            }
        }

        // LocID
        public int LocID
        {
            get
            {
                return locid;
            }
            set
            {
                // LocID and Location are separate fields; setting one leaves the other unchanged.
                if (locid != value)
                {
                    locid = value;
                    OnPropertyChanged("LocID");
                }
            }
        }

        // SubLoc
        public string SubLoc
        {
            get
            {
                return subloc;
            }
            set
            {
                if (subloc != value)
                {
                    subloc = value;
                    OnPropertyChanged("SubLoc");
                }
            }
        }

        // StartedDate
        public string StartedDate
        {
            get
            {
                return stdate;
            }
            set
            {
                // StartedDate is text, so no date parsing or formatting happens on assignment.
                if (stdate != value)
                {
                    stdate = value;
                    OnPropertyChanged("StartedDate");
                }
            }
        }

        // StLab
        public string StLab
        {
            get
            {
                return stlab;
            }
            set
            {
                if (stlab != value)
                {
                    stlab = value;
                    OnPropertyChanged("StLab");
                }
            }
        }

        // StVal
        public string StVal
        {
            get
            {
                return stval;
            }
            set
            {
                if (stval != value)
                {
                    stval = value;
                    OnPropertyChanged("StVal");
                }
            }
        }

        // LocLab
        public string LocLab
        {
            get
            {
                return loclab;
            }
            set
            {
                if (loclab != value)
                {
                    loclab = value;
                    OnPropertyChanged("LocLab");
                }
            }
        }

        // LabelTotalTags
        public string LabelTotalTags
        {
            get
            {
                return labelTotalTags;
            }
            set
            {
                if (labelTotalTags != value)
                {
                    // LabelTotalTags is a string kept apart from the numeric TotalTags; setting
                    // one never updates the other.
                    labelTotalTags = value;
                    OnPropertyChanged("LabelTotalTags");
                }
            }
        }

        // StartedLab
        public string StartedLab
        {
            get
            {
                return startedlab;
            }
            set
            {
                if (startedlab != value)
                {
                    startedlab = value;
                    OnPropertyChanged("StartedLab");
                }
            }
        }

        // OrderLab
        public string OrderLab
        {
            get
            {
                return orderlab;
            }
            set
            {
                if (orderlab != value)
                {
                    orderlab = value;
                    OnPropertyChanged("OrderLab");
                }
            }
        }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Because the method is virtual, a subclass can add work on every change; the event is
        /// checked before the call, so nothing happens without subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
