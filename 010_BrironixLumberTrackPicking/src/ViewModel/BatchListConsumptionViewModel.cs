/*
 * Drives the consumption list, which shows every work order header in LumberTrackPicking.db with a
 * count of its tags, along with the status changes, deletes and purge applied to those headers.
 * The list is built once in the constructor, so changes made by the other methods do not appear in
 * WorkOrderList until a new instance loads it. Status moves between 'W' and 'S' through
 * UpdateStBack and UpdateSt. Purge removes only headers marked 'S', together with their tags. Tag
 * insert and lookup work on the WONumber and Location properties, which the caller sets first.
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
using Brironix.LumberTrack.Common.UI.Objects;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchListConsumptionViewModel : INotifyPropertyChanged
    {
        public BatchListConsumptionViewModel()
        {
            LocalDB = DependencyService.Get<ILocalBase>();
            Title = "Consumption";
            LoadWorkOrderList();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the list is already loaded before
        /// SearchViewModel is assigned.
        /// </summary>
        public BatchListConsumptionViewModel(HHHeaderSearchBarViewModel searchModel)
            : this()
        {
            SearchViewModel = searchModel;
        }

        string title;
        List<WorkOrderTagsCust> workOrderList;
        HHHeaderSearchBarViewModel searchmodel;
        List<Tags> tags;

        public event PropertyChangedEventHandler PropertyChanged;

        public ILocalBase LocalDB { get; set; }

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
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
        /// Unlike the other bindable properties, this setter raises no change notification.
        /// </summary>
        public HHHeaderSearchBarViewModel SearchViewModel
        {
            get { return searchmodel; }
            set
            {
                if (searchmodel != value)
                {
                    searchmodel = value;
                }
            }
        }

        public int WONumber { get; set; }
        public string Location { get; set; }
        public string TagNumber { get; set; }
        public string MessageInsertTag { get; set; }
        public string MessageDelete { get; set; }
        public string MessagePurge { get; set; }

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

        public string StLab { get; set; }
        public string StVal { get; set; }
        public string LocLab { get; set; }
        public string StartedLab { get; set; }
        public int LocId { get; set; }

        /// <summary>
        /// Builds one WorkOrderTagsCust per WorkOrderTags row and issues a further Tags query for
        /// each header to count its tags, so a table with N headers costs N+1 queries.
        /// </summary>
        private void LoadWorkOrderList()
        {
            var loc = DependencyService.Get<IDependencyCodesMasterActions>().LoadLocation().Result;
            var ItemsCust = new List<ItemsCustom>();

            // Master locations are numbered from 1 here, while the LocID on each list row comes
            // from FindIndex below.
            var max = 0;
            foreach (var itemLoc in loc)
            {
                max++;
                ItemsCust.Add(new ItemsCustom() { Loc = itemLoc, LocID = max });
            }

            Func<WorkOrderTags, bool> filterWODetail = (WorkOrderTags w) => true;
            WorkOrderList = new List<WorkOrderTagsCust>();

            foreach (var item in LocalDB.ExecuteQuery<WorkOrderTags>("LumberTrackPicking.db", filterWODetail))
            {
                // Counts tags by exact, case-sensitive WONumber and Location, so a header with no
                // matching tags gets TotalTags 0 and the ordering key does not affect the count.
                var tags = LocalDB.ExecuteQuery<Tags, int>(
                    "LumberTrackPicking.db",
                    (Tags w) => (w.WONumber == item.WONumber && w.Location == item.Location),
                    (Tags w) => w.WONumber
                );
                // LocID is FindIndex's zero-based position under a case-insensitive match. It is
                // -1 for a location missing from the master list and 0 when that list is empty;
                // with locations A, B and C, a header at location c gets 2.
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
                    LabelTotalTags = "TOTAL:",
                    TotalTags = tags.Count,
                    StartedLab = "Prod. Date:",
                    OrderLab = "RWO #:"
                });
            }
        }

        /// <summary>
        /// Adds a tag to the work order and location held in the WONumber and Location properties;
        /// TagNumber is set before the task so that ValidateRow sees it.
        /// </summary>
        public Task<bool> InsertTag(string searchText)
        {
            bool result = false;
            TagNumber = searchText;

            return Task.Run(delegate
            {
                if (ValidateRow())
                {

                    // Unlike the insert in the listed-tags view model, no DateAdded value is
                    // written here.
                    String insertQuery = "Insert into Tags (WONumber, Location, TagNumber) Values (";
                    insertQuery += "?,?,?)";

                    // this.WONumber and Location are read when the task runs, so changing them
                    // before it finishes changes which order the tag joins.
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", insertQuery, this.WONumber, Location, searchText);
                    result = true;
                    MessageInsertTag = "Tag successfully added.";
                }
                else
                {
                    result = false;
                    MessageInsertTag = "Tag Number: " + TagNumber + " already exists for Work Order Number: " + this.WONumber.ToString() + " and  Location: location.";
                }
                return result;
            });
        }

        /// <summary>
        /// Returns false when a Tags row matches WONumber, Location after trimming and
        /// upper-casing, and TagNumber case-insensitively. The entire table is loaded and assigned
        /// to Tags, which raises its notification from the calling thread.
        /// </summary>
        public bool ValidateRow()
        {
            bool result = true;

            Func<Tags, bool> filter = (Tags w) =>
            {
                return true;
            };

            Tags = LocalDB.ExecuteQuery<Tags>("LumberTrackPicking.db", filter);

            // A null Location throws on Trim as soon as a row's WONumber matches.
            var isEqual = Tags.Any(x => x.WONumber == WONumber && x.Location.Trim().ToUpper() == Location.Trim().ToUpper() && String.Equals(x.TagNumber, TagNumber, StringComparison.CurrentCultureIgnoreCase));
            if (isEqual)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Deletes the header first and then its tags. If the second statement throws, the header
        /// is already gone and the result is false with the error message.
        /// </summary>
        public Task<bool> DeleteWO(int WO, string Loc)
        {
            return Task.Run(delegate
            {

                try
                {
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from WorkOrderTags where WONumber = ? and Location = ?", WO, Loc);
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from Tags where WONumber = ? and Location = ?", WO, Loc);
                    MessageDelete = "Work Order #: " + WO.ToString() + " successfully deleted.";
                    return true;
                }
                catch
                {
                    MessageDelete = "An error occurred trying to delete Work Order #: " + WO.ToString() + ". Please, verify.";
                    return false;
                }

            });
        }

        /// <summary>
        /// Removes every listed order whose StVal is exactly "S", deleting its tags before its
        /// header. Orders deleted before a failure stay deleted, and the catch returns false. An
        /// empty list, or one with no "S" entries, still returns true with the success message,
        /// while a null list makes Where throw, which the catch turns into false.
        /// </summary>
        public Task<bool> Purge(List<WorkOrderTagsCust> Orders)
        {
            return Task.Run(delegate
            {
                bool result = false;
                try
                {
                    // StVal is read from each passed-in row as it was captured when the list was
                    // built, not re-read from the table.
                    foreach (var item in Orders.Where(x => x.StVal == "S"))
                    {
                        DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from Tags where WONumber = ? and Location = ?", item.WONumber, item.Location);
                        DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from WorkOrderTags where WONumber = ? and Location = ?", item.WONumber, item.Location);
                    }
                    result = true;
                    MessagePurge = "Purge successfully done.";
                }
                catch
                {
                    result = false;
                    MessagePurge = "An error occurred trying to purge Consumption data. Please, verify.";
                }
                return result;
            });
        }

        /// <summary>
        /// Marks the header 'S', which makes it eligible for Purge.
        /// </summary>
        public Task<bool> UpdateSt(string Loc, int WO)
        {
            return Task.Run(delegate
            {
                try
                {
                    var updWorkOrderTags = "Update WorkOrderTags Set StVal = 'S' Where WONumber = ? and Location = ?";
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
        /// Returns the header to 'W', the status InsertWorkOrders gives new headers.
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
        /// Loads tags for the WONumber and Location properties on a worker task. Every matched row
        /// shares the same WONumber, so the ordering key is identical for all of them.
        /// </summary>
        public Task<List<Tags>> GetTags()
        {

            return Task.Run(delegate
            {
                Func<Tags, bool> filterWO = (Tags w) =>
                {
                    return (w.WONumber == WONumber && w.Location == Location);
                };

                Func<Tags, int> orderByWO = (Tags w) =>
                {
                    return (w.WONumber);
                };

                // Stores the result in Tags, which raises its notification on the worker thread,
                // and returns that same list.
                Tags = DependencyService.Get<ILocalBase>().ExecuteQuery<Tags, int>("LumberTrackPicking.db", filterWO, orderByWO);

                return Tags;
            });
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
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
