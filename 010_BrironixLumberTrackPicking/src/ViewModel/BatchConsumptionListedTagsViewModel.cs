/*
 * Manages the tags scanned against one work order at one location in the local
 * LumberTrackPicking.db database, and also lists every work order header. The constructor fixes
 * WorkOrder and Location first, because every later tag query, insert and duplicate check reads
 * them. It then loads that order's tags and the header list synchronously. InsertTag runs
 * ValidateRow on a background task before inserting and reports through MessageInsertTag.
 * DeleteTag reports through MessageDelete, and UpdateStBack returns only a bool, so the caller
 * reads any message after the returned task completes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Interfaces;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchConsumptionListedTagsViewModel : INotifyPropertyChanged
    {
        public BatchConsumptionListedTagsViewModel(int WO, string loc)
        {
            WorkOrder = WO;
            Location = loc;
            // Must follow the WorkOrder and Location assignments because GetTags's filter reads
            // them, and .Result blocks the constructor until the query task finishes. GetTags
            // resolves ILocalBase itself, so it does not depend on LocalDB, which is still unset
            // at this point.
            TagsInfo = GetTags("LumberTrackPicking.db").Result;
            Title = "Tags";
            LocalDB = DependencyService.Get<ILocalBase>();
            // LoadWorkOrderList queries through LocalDB, so it has to run after the assignment
            // above.
            LoadWorkOrderList();
        }

        List<Tags> tags;
        List<WorkOrderTagsCust> workOrderList;

        public event PropertyChangedEventHandler PropertyChanged;

        public int WorkOrder { get; set; }
        public string Location { get; set; }
        public List<Tags> TagsInfo { get; set; }
        public string Title { get; set; }
        public string MessageDelete { get; set; }
        public int WONumber { get; set; }
        public string TagNumber { get; set; }
        public string MessageInsertTag { get; set; }
        public ILocalBase LocalDB { get; set; }

        public List<Tags> Tags
        {
            get { return tags; }
            set
            {
                if (tags != value)
                {
                    tags = value;
                    OnPropertyChanged("Tags");
                }
            }
        }

        public List<WorkOrderTagsCust> WorkOrderList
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

        /// <summary>
        /// Builds WorkOrderList from every WorkOrderTags row, adding fixed display labels and a
        /// LocID taken from the row's position in the location master list.
        /// </summary>
        private void LoadWorkOrderList()
        {
            var loc = DependencyService.Get<IDependencyCodesMasterActions>().LoadLocation().Result;
            var ItemsCust = new List<ItemsCustom>();

            // Numbers the master locations from 1: for locations A and B the ItemsCustom entries
            // get LocID 1 and 2.
            var max = 0;
            foreach (var itemLoc in loc)
            {
                max++;
                ItemsCust.Add(new ItemsCustom() { Loc = itemLoc, LocID = max });
            }

            // Accepts every row, so the query returns the whole WorkOrderTags table.
            Func<WorkOrderTags, bool> filterWODetail = (WorkOrderTags w) => true;
            // Assigning the new list raises the WorkOrderList notification once; the Add calls
            // below change the list in place and raise nothing.
            WorkOrderList = new List<WorkOrderTagsCust>();

            foreach (var item in LocalDB.ExecuteQuery<WorkOrderTags>("LumberTrackPicking.db", filterWODetail))
            {
                // LocID is FindIndex's zero-based position, matched case-insensitively in the
                // current culture. It is -1 when the location is not in the master list and 0 when
                // that list is empty; with locations A and B, a row at location b gets 1.
                WorkOrderList.Add(new WorkOrderTagsCust
                {
                    WONumber = item.WONumber,
                    Location = item.Location,
                    LocID = (ItemsCust.Count > 0) ? ItemsCust.FindIndex(ItemsCustom => ItemsCustom.Loc.Equals(item.Location, StringComparison.CurrentCultureIgnoreCase)) : 0,
                    SubLoc = item.SubLoc,
                    StartedDate = item.StartedDate,
                    StLab = "ST:",
                    StVal = item.StVal,
                    LocLab = "Loc:",
                    StartedLab = "Prod. Date:",
                    OrderLab = "RWO #:"
                });
            }
        }

        /// <summary>
        /// Runs on a worker task and returns this work order's tags, matched by exact,
        /// case-sensitive equality on WorkOrder and Location, with DateAdded converted to DateTime
        /// as the sort key.
        /// </summary>
        public Task<List<Tags>> GetTags(string database)
        {

            return Task.Run(delegate
            {
                Func<Tags, bool> filterWO = (Tags w) =>
                {
                    return (w.WONumber == WorkOrder && w.Location == Location);
                };

                Func<Tags, DateTime> orderByWO = (Tags w) =>
                {
                    return Convert.ToDateTime(w.DateAdded);
                };

                return DependencyService.Get<ILocalBase>().ExecuteQuery<Tags, DateTime>(database, filterWO, orderByWO);
            });
        }

        public Task<bool> InsertTag(string searchText)
        {
            bool result = false;
            // Set before the task starts so that ValidateRow, which reads TagNumber, sees this
            // value.
            TagNumber = searchText;

            return Task.Run(delegate
            {
                // ValidateRow runs synchronously on the worker thread and reassigns Tags, so the
                // Tags change notification is raised from that thread.
                if (ValidateRow())
                {

                    String insertQuery = "Insert into Tags (WONumber, Location, TagNumber, DateAdded) Values (";
                    insertQuery += "?,?,?,?)";

                    // DateAdded is written as text on a 12-hour clock with an AM/PM marker after
                    // the year/month/day part; for example, 2:05 PM becomes 02:05:00 PM. GetTags
                    // later sorts on this value.
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", insertQuery, WorkOrder, Location, searchText, DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss tt"));
                    result = true;
                    MessageInsertTag = "Tag successfully added.";
                }
                else
                {
                    result = false;
                    MessageInsertTag = string.Format("Tag Number: {0} already exists for Work Order Number: {1} and  Location: location.", TagNumber, WONumber);
                }
                return result;
            });

        }

        /// <summary>
        /// Deletes the tag row matching the given work order, location and tag number, using these
        /// arguments rather than this instance's WorkOrder and Location.
        /// </summary>
        public Task<bool> DeleteTag(int WO, string loc, string tag)
        {
            return Task.Run(delegate
            {

                try
                {
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from Tags where WONumber = ? and Location = ? and TagNumber = ?", WO, loc, tag);
                    MessageDelete = "Tag Number successfully deleted.";
                    return true;
                }
                catch
                {
                    // Any exception from the delete is swallowed, and the caller sees false along
                    // with this message.
                    MessageDelete = "An error occurred trying to delete this Tag Number. Please, verify.";
                    return false;
                }

            });
        }

        /// <summary>
        /// Sets StVal back to 'W' on the matching WorkOrderTags row; an exception becomes false and
        /// sets no message.
        /// </summary>
        public Task<bool> UpdateStBack(string Loc, int WO)
        {
            return Task.Run(delegate
            {
                try
                {
                    var updWorkOrderTags = "Update WorkOrderTags Set StVal = 'W' Where WONumber = ? and Location = ?";
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", updWorkOrderTags, WO, Loc);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Returns true when no tag row matches WorkOrder, Location (trimmed and case-insensitive)
        /// and TagNumber (case-insensitive); every Tags row is loaded to run the check.
        /// </summary>
        public bool ValidateRow()
        {
            bool result = true;

            Func<Tags, bool> filter = (Tags w) =>
            {
                return true;
            };

            // Loads the whole Tags table, and assigning it raises the Tags notification even
            // though the check needs only one match.
            Tags = LocalDB.ExecuteQuery<Tags>("LumberTrackPicking.db", filter);

            // This compares against WorkOrder, which the constructor assigns.
            var isEqual = Tags.Any(x => x.WONumber == WorkOrder && x.Location.Trim().ToUpper() == Location.Trim().ToUpper() && String.Equals(x.TagNumber, TagNumber, StringComparison.CurrentCultureIgnoreCase));
            if (isEqual)
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
