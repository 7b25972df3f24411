/*
 * Shows and edits the tags recorded for one shipment and order in the local database file
 * LumberTrackPicking.db, reached through the ILocalBase dependency service. The constructor stores
 * the shipment and order numbers first, because GetTags filters on them, then blocks on GetTags to
 * fill TagsInfo and loads every Shipments row into ShipmentList. The insert, delete, status and
 * purge methods run their SQL on a worker thread through Task.Run. They report a bool result, and
 * most also set a message property that the caller reads after awaiting. InsertTag relies on
 * ValidateRow, and the two share TagNumber and Tags as state.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.ORM;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchShippingListedTagsViewModel : INotifyPropertyChanged
    {
        private const string LocalDBFileName = "LumberTrackPicking.db";

        #region Constructors

        public BatchShippingListedTagsViewModel(int Ship, int Order)
        {
            ShipmentNumber = Ship;
            OrderNumber = Order;

            // Blocks the constructor until the query finishes. GetTags resolves its own
            // ILocalBase, so it does not depend on LocalDB, which is only assigned two lines
            // below.
            TagsInfo = GetTags().Result;
            Title = "Tags";
            LocalDB = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance);
            // LoadShipmentList queries through LocalDB, so it must come after the assignment
            // above.
            LoadShipmentList();

            foreach (Shipments item in ShipmentList)
            {
                List<ShipmentTags> Tgs = new List<ShipmentTags>();
                Tgs = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteQuery<ShipmentTags, int>(LocalDBFileName, w => w.ShipmentNumber == item.ShipmentNumber && w.OrderNumber == item.OrderNumber, w => w.ShipmentNumber);             
            }

        }

        #endregion

        #region Extended Methods

        /// <summary>
        /// Only the ShipmentNumber and OrderNumber setters raise this; Title, TagsInfo and the
        /// message properties are auto-properties and notify nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private void LoadShipmentList()
        {
            // The w => true predicate takes every Shipments row, not just the current shipment and
            // order.
            ShipList = LocalDB.ExecuteQuery<Shipments>(LocalDBFileName, w=>true);            

            // The collection is filled from the list once here; inserts or deletes made later by
            // this class do not change it.
            ShipmentList = new ObservableCollection<Shipments>(ShipList);
        }

        #endregion

        #region Async Methods

        public Task<List<ShipmentTags>> GetTags()
        {
            return Task.Run(() =>
            {
                List<ShipmentTags> Tags = new List<ShipmentTags>();
                // Sorts by DateAdded parsed with Convert.ToDateTime, so rows follow the stored
                // text read as a date in the current culture rather than plain string order.
                Tags = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteQuery<ShipmentTags, DateTime>(LocalDBFileName, w => w.ShipmentNumber == ShipmentNumber && w.OrderNumber == OrderNumber, w => Convert.ToDateTime(w.DateAdded));
                return Tags;
            });
        }

        public Task<bool> InsertTag(string searchText)
        {
            bool result = false;
            // Assigned before Task.Run so that ValidateRow, running on the worker thread, compares
            // against this text.
            TagNumber = searchText;

            return Task.Run(() =>
            {
                if (ValidateRow())
                {
                    string InsertQuery = "Insert into ShipmentTags (ShipmentNumber, OrderNumber, TagNumber, DateAdded) Values (?, ?, ?, ?)";
                    // DateAdded is stored as text: hh is a 12-hour clock and tt the AM/PM
                    // designator, so 15:05:09 is written as 03:05:09 followed by the afternoon
                    // designator; GetTags parses this text back to sort.
                    LocalDB.ExecuteSQL(LocalDBFileName, InsertQuery, ShipmentNumber, OrderNumber, TagNumber, DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss tt"));
                    result = true;                    
                    MessageInsertTag = "Tag successfully added.";
                }
                else
                {
                    result = false;
                    MessageInsertTag = "Tag Number: " + TagNumber + " already exists for Shipment #: " + ShipmentNumber.ToString() + " and  Order #: " + OrderNumber.ToString() + ".";
                }

                return result;
            });
        }

        /// <summary>
        /// Takes shipment and order as arguments instead of reading ShipmentNumber and OrderNumber,
        /// so it can remove a tag of any shipment. Any exception is swallowed and shows up only as
        /// a false result and MessageDelete.
        /// </summary>
        public Task<bool> DeleteTag(int Ship, int Order, string tag)
        {
            return Task.Run(() =>
            {
                bool result;
                try
                {
                    // Compares TagNumber with a plain =, without the trimming and upper-casing
                    // that ValidateRow applies.
                    string query = "Delete from ShipmentTags where ShipmentNumber = ? and OrderNumber = ? and TagNumber = ?";
                    DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteSQL(LocalDBFileName, query, Ship, Order, tag);
                    result = true;
                    MessageDelete = "Tag Number successfully deleted.";
                }
                catch
                {
                    result = false;                    
                    MessageDelete = "An error occurred trying to delete this Tag Number. Please, verify.";
                }
                return result;
            });

        }

        /// <summary>
        /// The parameters come as Order then Shp, but the ? placeholders bind positionally, so Shp
        /// is passed first to match ShipmentNumber. A failure returns false and sets no message.
        /// </summary>
        public Task<bool> UpdateSt(int Order, int Shp)
        {

            return Task.Run(() =>
            {
                bool result;
                try
                {
                    string Updating = "Update Shipments Set Status = 'S' Where ShipmentNumber = ? and OrderNumber = ?";
                    LocalDB.ExecuteSQL(LocalDBFileName, Updating, Shp, Order);
                    result = true;
                }
                catch (Exception ex)
                {
                    result = false;
                }
                return result;
            });
        }

        /// <summary>
        /// Same as UpdateSt except it writes 'W'; Purge removes only rows whose Status is 'S'.
        /// </summary>
        public Task<bool> UpdateStBack(int Order, int Shp)
        {

            return Task.Run(() =>
            {
                bool result;
                try
                {
                    string Updating = "Update Shipments Set Status = 'W' Where ShipmentNumber = ? and OrderNumber = ?";
                    LocalDB.ExecuteSQL(LocalDBFileName, Updating, Shp, Order);
                    result = true;
                }
                catch (Exception ex)
                {
                    result = false;
                }
                return result;
            });
        }

        /// <summary>
        /// Removes every order of the shipment and all of its tags. The two deletes are separate
        /// statements, so if the tag delete throws, the Shipments rows already removed stay removed
        /// while the result is false.
        /// </summary>
        public Task<bool> DeleteShip(int ship)
        {
            return Task.Run(() =>
            {
                bool result;
                try
                {
                    LocalDB.ExecuteSQL(LocalDBFileName, "Delete from Shipments where ShipmentNumber = ?", ship);
                    LocalDB.ExecuteSQL(LocalDBFileName, "Delete from ShipmentTags where ShipmentNumber = ?", ship);
                    result = true;
                    MessageDelete = "Shipment #: " + ship.ToString() + " successfully deleted.";

                }
                catch (Exception ex)
                {
                    result = false;
                    MessageDelete = "An error occurred trying to delete Shipment #: " + ship.ToString() + ". Please, verify.";
                }
                return result;
            });

        }

        /// <summary>
        /// Filters the caller's in-memory collection by Status, not the database, so a row marked
        /// by UpdateSt is purged only if the object in Orders also shows 'S'.
        /// </summary>
        public Task<bool> Purge(ObservableCollection<Shipments> Orders)
        {
            return Task.Run(() =>
            {
                bool result = false;
                try
                {
                    var deleted = Orders.Where(x => x.Status == "S");
                    foreach (Shipments item in deleted)
                    {
                        // Deletion is by shipment and order, so another order of that shipment
                        // whose status is not 'S' stays.
                        DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteSQL(LocalDBFileName, "Delete from Shipments where ShipmentNumber = ? and OrderNumber = ?", item.ShipmentNumber, item.OrderNumber);
                        DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteSQL(LocalDBFileName, "Delete from ShipmentTags where ShipmentNumber = ? and OrderNumber = ?", item.ShipmentNumber, item.OrderNumber);
                    }

                    result = true;
                    MessagePurge = "Purge successfully done.";
                }
                catch
                {
                    result = false;
                    MessagePurge = "An error occurred trying to purge Shipping data. Please, verify.";
                }
                return result;
            });
        }
        #endregion

        /// <summary>
        /// Reloads the whole ShipmentTags table into Tags and scans it in memory. Both sides are
        /// trimmed and upper-cased, so " ab12" and "AB12 " count as the same tag. TagNumber and
        /// every stored TagNumber must be non-null, since Trim is called on each.
        /// </summary>
        public bool ValidateRow()
        {
            bool valid = true;
            Tags = LocalDB.ExecuteQuery<ShipmentTags>(LocalDBFileName, w=>true);
            if (Tags.Any(x => x.ShipmentNumber == ShipmentNumber && x.OrderNumber == OrderNumber && x.TagNumber.Trim().ToUpper() == TagNumber.Trim().ToUpper()))
            {
                valid = false;
            }

            return valid;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        public ILocalBase LocalDB { get; set; }
        public List<ShipmentTags> TagsInfo { get; set; }
        public string Title { get; set; }
        public string MessageDelete { get; set; }
        #region search
        public string TagNumber { get; set; }
        public List<ShipmentTags> Tags { get; set; }
        #endregion

        public string MessageInsert {get; set;}
        public string MessageInsertTag { get; set; }
        public string MessagePurge { get; set; }

        private int shipmentnumber;
        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        public int ShipmentNumber
        {
            get { return shipmentnumber; }
            set
            {
                if (shipmentnumber != value)
                {
                    shipmentnumber = value;
                    OnPropertyChanged("ShipmentNumber");
                }
            }
        }

        private int ordernumber;
        public int OrderNumber
        {
            get { return ordernumber; }
            set
            {
                if (ordernumber != value)
                {
                    ordernumber = value;
                    OnPropertyChanged("OrderNumber");
                }
            }
        }

        private List<Shipments> shpcountlist;
        /// <summary>
        /// Private backing list for ShipmentList; assigning the same reference is ignored, and no
        /// change notification is raised.
        /// </summary>
        private List<Shipments> ShipList
        {
            get { return shpcountlist; }
            set
            {
                if (shpcountlist != value)
                {
                    shpcountlist = value;
                }
            }
        }

        public ObservableCollection<Shipments> ShipmentList { get; set; }

        #endregion
    }

}
