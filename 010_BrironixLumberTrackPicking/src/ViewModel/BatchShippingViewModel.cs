/*
 * Drives the shipping screen: loads every shipment from the local database LumberTrackPicking.db
 * together with a count of its tags, and offers tag insertion, status changes and deletion through
 * the ILocalBase dependency service. The constructors do this loading synchronously, and the
 * overload taking a search view model assigns it only after the load. ImplementSearchBar builds a
 * new search bar for one shipment and order and fills Tags. GetTags and ValidateRow also overwrite
 * Tags, so whichever runs last decides its content. The write methods run on Task.Run worker
 * threads and report a bool result, most of them also setting a message property.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchShippingViewModel : INotifyPropertyChanged
    {
        #region Private Fields
        private const string LocalDBFileName = "LumberTrackPicking.db";
        private IDependencyPlatformSoundPlayer player;
        private string title;
        private string status;
        private int shipmentnumber;
        private int ordernumber;
        private List<Shipments> shpcountlist;
        private HHHeaderSearchBarViewModel search;
        #endregion

        #region Constructors

        public BatchShippingViewModel()
        {
            player = DependencyService.Get<IDependencyPlatformSoundPlayer>(DependencyFetchTarget.GlobalInstance);
            LocalDB = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance);
            
            Title = "Shipping";
            // Must follow the LocalDB assignment, because LoadShipmentList queries through it.
            LoadShipmentList();
            foreach (Shipments item in ShipmentList)
            {
                List<ShipmentTags> Tgs = new List<ShipmentTags>();
                Tgs = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteQuery<ShipmentTags, int>(LocalDBFileName, w => w.ShipmentNumber == item.ShipmentNumber && w.OrderNumber == item.OrderNumber, w => w.ShipmentNumber);
            }
        }

        /// <summary>
        /// this() runs first, so the shipment list is loaded before the search model is set;
        /// assigning it through the property raises PropertyChanged for SearchViewModel.
        /// </summary>
        public BatchShippingViewModel(HHHeaderSearchBarViewModel searchModel)
            : this()
        {
            this.SearchViewModel = searchModel;
        }
        #endregion

        #region Extended Methods

        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }       
       
        /// <summary>
        /// Reads all Shipments rows, then runs one tag query per row to fill TotalTags, so 20
        /// shipments cost 21 queries. Only the constructor calls this, so the counts reflect the
        /// database at construction time.
        /// </summary>
        private void LoadShipmentList()
        {
            ShipList = LocalDB.ExecuteQuery<Shipments>(LocalDBFileName, w=>true);

            foreach (var item in ShipList)
            {
                // Counts tags matching both shipment and order, so a shipment with two orders gets
                // a separate total on each of its two rows.
                var total = LocalDB.ExecuteQuery<ShipmentTags, int>(LocalDBFileName, w => w.ShipmentNumber == item.ShipmentNumber && w.OrderNumber == item.OrderNumber, w => w.ShipmentNumber).Count;
                item.TotalTags = total;
            }

            ShipmentList = new ObservableCollection<Shipments>(ShipList);
        }

        #endregion

        #region Async Methods

        public Task<List<ShipmentTags>> GetTags()
        {
            return Task.Run(() =>
            {
                // The sort key is ShipmentNumber, which is equal for every matched row, so it does
                // not order the rows among themselves. The result is also kept in Tags.
                Tags = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteQuery<ShipmentTags, int>(LocalDBFileName, w => w.ShipmentNumber == ShipmentNumber && w.OrderNumber == OrderNumber, w => w.ShipmentNumber);
                return Tags;
            });
        }

        /// <summary>
        /// Loads the full ShipmentTags table into Tags and looks for the same shipment and order
        /// with a tag equal after trimming and upper-casing, e.g. "x7 " matches "X7". Returns false
        /// on such a duplicate; TagNumber and each stored tag must be non-null for Trim.
        /// </summary>
        public bool ValidateRow()
        {
            bool valid = true;
            Tags = LocalDB.ExecuteQuery<ShipmentTags>(LocalDBFileName, w=>true);
            if(Tags.Any(x=> x.ShipmentNumber == ShipmentNumber && x.OrderNumber == OrderNumber && x.TagNumber.Trim().ToUpper() == TagNumber.Trim().ToUpper()))
            {
                valid = false;
            }
            
            return valid;
        }

        
        /// <summary>
        /// TagNumber is set before Task.Run because ValidateRow reads it on the worker thread.
        /// Unlike the insert in BatchShippingListedTagsViewModel, this one writes no DateAdded.
        /// </summary>
        public Task<bool> InsertTag(string searchText)
        {
            bool result = false;
            TagNumber = searchText;

            return Task.Run(() =>
            {
                if (ValidateRow())
                {
                    string InsertQuery = "Insert into ShipmentTags (ShipmentNumber, OrderNumber, TagNumber) Values (?, ?, ?)";
                    LocalDB.ExecuteSQL(LocalDBFileName, InsertQuery, ShipmentNumber, OrderNumber, TagNumber);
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
        /// Parameters arrive as Order then Shp, but the placeholders bind positionally with
        /// ShipmentNumber first, so Shp is passed first. A failure only returns false; no message
        /// is set.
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
        /// Mirror of UpdateSt that writes 'W'; rows in that state are skipped by Purge, which looks
        /// for 'S'.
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
        /// Deletes every order of the shipment, then all of its tags, as two separate statements;
        /// if the second throws, the first has already taken effect and MessageDelete carries the
        /// error text.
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
        /// Selects rows by the Status of the objects in Orders, not by reading the database, then
        /// deletes each by shipment and order so other orders of the same shipment stay.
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
        /// Replaces SearchViewModel with a new instance on every call. shp and order must be
        /// integer text, since both go through int.Parse inside the tag query.
        /// </summary>
        public void ImplementSearchBar(string shp, string order)
        {
            SearchViewModel = new HHHeaderSearchBarViewModel();
            Tags = DependencyService.Get<ILocalBase>(DependencyFetchTarget.GlobalInstance).ExecuteQuery<ShipmentTags, int>(LocalDBFileName, w => w.ShipmentNumber == int.Parse(shp) && w.OrderNumber == int.Parse(order), w => w.ShipmentNumber);
            SearchViewModel.SearchButtonText = "Go";
            SearchViewModel.Keyboard = Keyboard.Text;
            SearchViewModel.SearchPlaceholder = "Search for a Tag #";
            // With shp "12", order "3" and five matching tags this reads "Shp:12     Order:3
            // TOTAL: 5".
            SearchViewModel.SearchDescription = "Shp:" + shp + "     Order:" + order + "    TOTAL: " + Tags.Count.ToString();
            SearchViewModel.IsTextChangeListenerEnabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        public ILocalBase LocalDB { get; set; }

        /// <summary>
        /// Raises PropertyChanged only when the value changes; Status below follows the same rule.
        /// </summary>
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

        public string Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }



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

        /// <summary>
        /// Private backing list filled by LoadShipmentList; setting the same reference is ignored
        /// and raises no notification.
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

        /// <summary>
        /// The setter notifies only on a new reference, so ImplementSearchBar, which always creates
        /// a new instance, always raises PropertyChanged.
        /// </summary>
        public HHHeaderSearchBarViewModel SearchViewModel
        {
            get
            {
                return search;
            }
            set
            {
                if (search != value)
                {
                    search = value;
                    OnPropertyChanged("SearchViewModel");
                }
            }
        }

        #region search
       
        /// <summary>
        /// Set by InsertTag from its search text and read by ValidateRow and the duplicate message.
        /// </summary>
        public string TagNumber { get; set; }

        public string MessageInsert { get; set; }

        public List<ShipmentTags> Tags { get; set; }

        public string MessageInsertTag { get; set; }

        public string MessageDelete { get; set; }

        public string MessagePurge { get; set; }

        public int Total { get; set; }
        #endregion

        #endregion
    }
}
