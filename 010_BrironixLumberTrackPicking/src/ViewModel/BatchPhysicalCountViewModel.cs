/*
 * Manages the list of physical counts and the tag rows scanned into them, all kept in the local
 * LumberTrackPicking.db through ILocalBase. Construction loads every PhysicalCount and fills in
 * each one's TotalTags before the default Tagged option is set. Tag edits read the PCNumber,
 * Location, TagNumber and SubLoc properties, so callers set PCNumber and Location before using
 * InsertTag, UpdateTag, GetTags or UpdateSubLocTag; InsertTag runs ValidateRow to refuse
 * duplicates. Status changes mark a count 'S' or 'W', and Purge removes only 'S' counts together
 * with their tags. Each operation returns a Task<bool> and leaves user text in a Message property;
 * only PCountList and Tags raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Objects;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchPhysicalCountViewModel : INotifyPropertyChanged
    {
        private List<PhysicalCount> pclist; 
        private List<BatchPhysicalCountTagsProducts> tags;

        public ObservableCollection<PhysicalCount> PhysicalCountList { get; set; }
        /// <summary>
        /// Notifies only when a different list reference is assigned; changes made inside the same
        /// list raise nothing.
        /// </summary>
        public List<PhysicalCount> PCountList
        {
            get { return pclist; }
            set
            {
                if (pclist != value)
                {
                    pclist = value;
                    OnPropertyChanged("PCountList");
                }
            }
        }
        public ILocalBase LocalDB { get; set; }
        public HHHeaderSearchBarViewModel SearchViewModel { get; set; }
        public BatchPhysicalCountOptions.PhysicalCountOptions pcOption { get; set; }
        public string PCNumber { get; set; }
        public string SubLoc { get; set; }
        public string TagNumber { get; set; }
        public string Location { get; set; }
        public string MessageInsertTag { get; set; }
        public string MessageUpdateSubLoc { get; set; }
        public List<BatchPhysicalCountTagsProducts> Tags
        {
            get
            {
                return tags;
            }
            set
            {
                if (tags != value)
                {
                    tags = value;
                    OnPropertyChanged("Tags");
                }
            }
        }
        public int Count { get; set; }
        public string MessageDelete { get; set; }
        public string MessagePurge { get; set; }
        /// <summary>
        /// Reads the database right away, so ILocalBase must be registered before this view model
        /// is created.
        /// </summary>
        public BatchPhysicalCountViewModel()
        {
            LocalDB = DependencyService.Get<ILocalBase>();
            LoadPhysicalCountList();
            pcOption = BatchPhysicalCountOptions.PhysicalCountOptions.Tagged;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the count list is loaded before the search
        /// bar model is stored.
        /// </summary>
        public BatchPhysicalCountViewModel(HHHeaderSearchBarViewModel searchModel) : this()
        {
            SearchViewModel = searchModel;
        }

        #region Methods
        /// <summary>
        /// For each count, the tag rows matching its PCNumber and Loc are counted into TotalTags.
        /// For example, count 5 at location "A" with three tag rows gets TotalTags 3.
        /// PhysicalCountList is then replaced by a new collection, and its auto-property raises no
        /// change event.
        /// </summary>
        public void LoadPhysicalCountList()
        {
            Func<PhysicalCount, bool> criteria = (w => true);
            PCountList = LocalDB.ExecuteQuery<PhysicalCount>("LumberTrackPicking.db", criteria);

            foreach (var item in PCountList)
            {
                Func<BatchPhysicalCountTagsProducts, bool> criteriaTag = (w => w.PCNumber == item.PCNumber && w.Location == item.Loc);
                Func<BatchPhysicalCountTagsProducts, int> groupBy = (w => w.PCNumber);
                var Tag = LocalDB.ExecuteQuery<BatchPhysicalCountTagsProducts, int>("LumberTrackPicking.db", criteriaTag, groupBy);

                int total = Tag.Count;
                item.TotalTags = total;
            }
            //the main list is loaded in an ObservableCollection
            PhysicalCountList = new ObservableCollection<PhysicalCount>(PCountList);
        }

        public Task<List<BatchPhysicalCountTagsProducts>> GetTags()
        {
            return Task.Run(() =>
            {
                // PCNumber is held here as a string, so the row's number is compared through
                // ToString: "12" matches 12, but "012" or " 12" does not.
                Func<BatchPhysicalCountTagsProducts, bool> criteria = (w => w.PCNumber.ToString() == PCNumber && w.Location == Location);
                Func<BatchPhysicalCountTagsProducts, int> orderBy = (w => w.PCNumber);

                Tags = DependencyService.Get<ILocalBase>().ExecuteQuery<BatchPhysicalCountTagsProducts, int>("LumberTrackPicking.db", criteria, orderBy);

                return Tags;
            });
        }

        /// <summary>
        /// Replaces any search bar model passed to the constructor with a new one set up for tag
        /// entry.
        /// </summary>
        public void ImplementSearchBar()
        {
            //header search bar when this page is loaded
            SearchViewModel = new HHHeaderSearchBarViewModel();
            SearchViewModel.SearchButtonText = "Go";
            SearchViewModel.Keyboard = Keyboard.Text;
            SearchViewModel.SearchPlaceholder = "Search for a Tag #";            
            SearchViewModel.IsTextChangeListenerEnabled = true;
        }

        /// <summary>
        /// Reloads every tag row into Tags, which raises PropertyChanged, then reports a duplicate
        /// when a row has the same count number, the same location after trimming and ignoring
        /// case, and the same tag ignoring case. For example, location " a1 " equals "A1", and tag
        /// "t100" equals "T100".
        /// </summary>
        public bool ValidateRow()
        {
            bool isValid = true;

            Func<BatchPhysicalCountTagsProducts, bool> criteria = (w => true);
            Tags = LocalDB.ExecuteQuery<BatchPhysicalCountTagsProducts>("LumberTrackPicking.db", criteria);

            if (Tags.Any(x => x.PCNumber.ToString() == PCNumber && x.Location.Trim().ToUpper() == Location.Trim().ToUpper() && string.Equals(x.TagNumber, TagNumber, StringComparison.OrdinalIgnoreCase)))
            {
                isValid = false;                
            }

            return isValid;
        }

        /// <summary>
        /// TagNumber and SubLoc are assigned on the calling thread before the task starts, so
        /// ValidateRow and the insert see these values. A null or empty tag returns false without
        /// touching the database.
        /// </summary>
        public Task<bool> InsertTag(string searchText, string subLoc)
        {
            bool result = false;
            TagNumber = searchText;
            SubLoc = subLoc;
            return Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(TagNumber))
                {
                    if (ValidateRow())
                    {
                        string insert = "Insert into BatchPhysicalCountTagsProducts (PCNumber, TagNumber, Location, DateAdded, SubLoc) Values (?, ?, ?, ?, ?)";
                        // The 12-hour stamp with an AM/PM marker is what the listed-tags view
                        // parses with Convert.ToDateTime to order rows and find the latest
                        // sub-location.
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", insert, PCNumber, TagNumber, Location, DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss tt"), SubLoc);
                        result = true;
                        MessageInsertTag = "Tag successfully added.";
                    }
                    else
                    {
                        result = false;
                        MessageInsertTag = string.Concat("Tag Number: ", TagNumber, " already exists for Physical Count Number: ", PCNumber, " and  Location: ", Location, ".");
                    }
                }
                else
                {
                    MessageInsertTag = "Please, enter a valid TagNumber value.";
                }

                return result;
            });
        }

        /// <summary>
        /// Renames oldTag to the new text and sets its SubLoc within the current count and
        /// location, with no duplicate check. On an exception it returns false and leaves
        /// MessageInsertTag unchanged.
        /// </summary>
        public Task<bool> UpdateTag(string searchText, string oldTag, string subLoc)
        {
            bool result = false;
            TagNumber = searchText;
            return Task.Run(() =>
            {
                try
                {
                    var query = "Update BatchPhysicalCountTagsProducts Set TagNumber = ?, SubLoc = ? Where PCNumber = ? and Location = ? and TagNumber = ?";
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", query, TagNumber, subLoc, PCNumber, Location, oldTag);
                    result = true;
                    MessageInsertTag = "Tag successfully modified.";
                }
                catch (Exception)
                {
                    result = false;
                }

                return result;
            });
        }

        /// <summary>
        /// The count header is deleted before its tags, so if the second statement throws, the
        /// header stays gone and the method returns false.
        /// </summary>
        public Task<bool> DeletePC(int PC, string Loc)
        {
            return Task.Run(() =>
            {
                var result1 = true;
                try
                {                    
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from PhysicalCount where PCNumber = ? and Loc = ?", PC, Loc);
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from BatchPhysicalCountTagsProducts where PCNumber = ? and Location = ?", PC, Loc);
                    result1 = true;
                    MessageDelete = "Physical Count #: " + PC.ToString() + " successfully deleted.";
                }
                catch
                {
                    result1 = false;
                    MessageDelete = "An error occurred trying to delete Physical Count #: " + PC.ToString() + ". Please, verify.";
                }

                return result1;
            });
        }

        /// <summary>
        /// Only counts whose Status is "S" are removed, tags first and then the header. An
        /// exception stops the loop, so counts purged before it stay deleted; an empty or all-'W'
        /// collection still returns true.
        /// </summary>
        public Task<bool> Purge(ObservableCollection<PhysicalCount> Orders)
        {
            return Task.Run(() =>
            {
                var result = false;

                try
                {
                    var purgeBatches = Orders.Where(x => x.Status == "S");

                    foreach (var bc in purgeBatches)
                    {
                        DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from BatchPhysicalCountTagsProducts where PCNumber = ? and Location = ?", bc.PCNumber, bc.Loc);
                        DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Delete from PhysicalCount where PCNumber = ? and Loc = ?", bc.PCNumber, bc.Loc);
                    }
                    
                    result = true;
                    MessagePurge = "Purge successfully done.";
                }
                catch
                {
                    result = false;
                    MessagePurge = "An error occurred trying to purge PhysicalCount data. Please, verify.";
                }

                return result;
            });
        }

        /// <summary>
        /// Marking a count 'S' makes it eligible for Purge.
        /// </summary>
        public Task<bool> UpdateSt(string Loc, int PC)
        {
            return Task.Run(() =>
           {
               try
               {
                    string query = "Update PhysicalCount Set Status = 'S' Where PCNumber = ? and Loc = ?";
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", query, PC, Loc);
               }
               catch (Exception)
               {
                   return false;
               }

               return true;
           });
        }

        /// <summary>
        /// Setting Status back to 'W' takes the count out of what Purge removes.
        /// </summary>
        public Task<bool> UpdateStBack(string Loc, int PC)
        {
            return Task.Run(() =>
          {
              try
              {
                   string query = "Update PhysicalCount Set Status = 'W' Where PCNumber = ? and Loc = ?";
                   LocalDB.ExecuteSQL("LumberTrackPicking.db", query, PC, Loc);
              }
              catch (Exception)
              {
                  return false;
              }

              return true;
          });
        }

        /// <summary>
        /// A null or empty tag updates SubLoc on every row of the current count and location;
        /// otherwise only the row with that tag is updated. MessageUpdateSubLoc is set only on
        /// success.
        /// </summary>
        public Task<bool> UpdateSubLocTag(string subLoc, string tag)
        {
            bool result = false;
            SubLoc = subLoc;            

            return Task.Run(() =>
               {
                   try
                   {
                       if (string.IsNullOrEmpty(tag))
                       {
                          var update1= "Update BatchPhysicalCountTagsProducts Set SubLoc = ? Where PCNumber = ? and Location = ?";
                           LocalDB.ExecuteSQL("LumberTrackPicking.db", update1, SubLoc, PCNumber, Location);
                       }
                       else
                       {
                          var update2  = "Update BatchPhysicalCountTagsProducts Set SubLoc = ? Where PCNumber = ? and Location = ? and TagNumber = ?";
                           LocalDB.ExecuteSQL("LumberTrackPicking.db", update2, SubLoc, PCNumber, Location, tag);
                       }
                       result = true;
                       MessageUpdateSubLoc = "SubLoc successfully modified.";
                   }
                   catch (Exception)
                   {
                       result = false;
                   }

                   return result;
               });
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
