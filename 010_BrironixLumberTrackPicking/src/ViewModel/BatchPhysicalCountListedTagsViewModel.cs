/*
 * Builds the tag list for one physical count number and location from the local
 * LumberTrackPicking.db store, reached through the ILocalBase dependency service. The constructor
 * stores its arguments before calling GetTags, because the query filter reads PCNumber and
 * Location from the instance. It then blocks on the task's Result, so the list is filled by the
 * time construction returns. The chosen count option decides which view part is visible and, for
 * non-tagged counts, gives each row its field captions. DeleteItem uses the same option to pick
 * the delete key and leaves a status text in MessageDelete for the caller to show.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchPhysicalCountListedTagsViewModel : INotifyPropertyChanged
    {

        #region IncomeData

        public int PCNumber { get; set; }
        #endregion
        /// <summary>
        /// Set once by the constructor; it decides both the visible layout and which columns
        /// DeleteItem matches on.
        /// </summary>
        private BatchPhysicalCountOptions.PhysicalCountOptions option;

        #region Properties

        public string MessageDelete { get; set; }
        public string PT { get; set; }
        public string Product { get; set; }
        public string InventoryAttributes { get; set; }
        public int Count { get; set; }
        public string Location { get; set; }
        public bool VisibleTagged { get; set; }
        public bool VisibleNonTag { get; set; }
        public string Title { get; set; }
        public string LabelPT { get; set; }
        public string LabelProduct { get; set; }
        public string LabelInv { get; set; }
        public string LabelCount { get; set; }
        public string LabelSubLoc { get; set; }
        public string SubLoc { get; set; }
        /// <summary>
        /// Sub-location of the newest row for this count and location that has one, or null when no
        /// row does.
        /// </summary>
        public string LastSubLoc { get; set; }
        #endregion

        public ObservableCollection<BatchPhysicalCountTagsProducts> TagsInfo { get; set; }

        #region Constructors
        public BatchPhysicalCountListedTagsViewModel(int PC, string loc, BatchPhysicalCountOptions.PhysicalCountOptions PCoption, string subLoc)
        {
            PCNumber = PC;
            Location = loc;
            option = PCoption;
            SubLoc = subLoc;
            // Blocks on the background query; GetTags reads PCNumber and Location, so both must
            // already be assigned above.
            TagsInfo = GetTags("LumberTrackPicking.db").Result;
            // Rows are ordered by DateAdded parsed as a date, not as text. If "B1" was added at
            // 09:00 AM and "B2" at 01:00 PM on the same day, the result is "B2", while plain
            // string order of the 12-hour stamps would put "09" last. Rows with a null or empty
            // SubLoc are skipped.
            LastSubLoc = TagsInfo.Where(x => x.Location == Location && x.PCNumber == PCNumber && !String.IsNullOrEmpty(x.SubLoc)).OrderByDescending(x => Convert.ToDateTime(x.DateAdded)).Select(x => x.SubLoc).FirstOrDefault();

            Title = "Tags";

            if (option == BatchPhysicalCountOptions.PhysicalCountOptions.Tagged)
            {
                VisibleTagged = true;
                VisibleNonTag = false;
            }
            else
            {
                VisibleTagged = false;
                VisibleNonTag = true;
                // Captions are filled only for non-tagged counts; in Tagged mode the rows' label
                // properties are not touched.
                foreach (var t in TagsInfo)
                {
                    t.LabelPT = "PT:";
                    t.LabelProduct = "Prod:";
                    t.LabelInv = "Attribs:";
                    t.LabelCount = "Count:";
                    t.LabelSubLoc = "SubLoc:";
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns rows filtered to this instance's PCNumber and Location, ordered by DateAdded
        /// parsed as a DateTime.
        /// </summary>
        public Task<ObservableCollection<BatchPhysicalCountTagsProducts>> GetTags(string database)
        {
            return Task.Run(() =>
            {
                ILocalBase itemsDb = DependencyService.Get<ILocalBase>();
                Func<BatchPhysicalCountTagsProducts, bool> criteria = (w => (w.PCNumber== PCNumber) &&
                                                                        (w.Location == Location));
                Func<BatchPhysicalCountTagsProducts, DateTime> orderBy = (w => Convert.ToDateTime(w.DateAdded));

                var result2 = new ObservableCollection<BatchPhysicalCountTagsProducts>(itemsDb.ExecuteQuery<BatchPhysicalCountTagsProducts, DateTime>(database, criteria, orderBy));

                return result2;
            });

        }
        /// <summary>
        /// NonTag counts delete by Product text together with InventoryAttributes and ProductId;
        /// Tagged counts delete the rows with the given TagNumber for that count and location.
        /// Returns false if ExecuteSQL throws, and in both cases MessageDelete names the key field.
        /// </summary>
        public Task<bool> DeleteItem(int PC, string loc, string itemValue, string attr, int productId)
        {
            return Task.Run(() =>
            {
                string field = string.Empty;
                string query = string.Empty;
                object[] args;

                if (option == BatchPhysicalCountOptions.PhysicalCountOptions.NonTag)
                {
                    field = "Product";
                    query = string.Format("Delete from BatchPhysicalCountTagsProducts where PCNumber = ? and Location = ? and {0} = ? and InventoryAttributes = ? and ProductId = ?", field);
                    args = new object[] { PC, loc, itemValue, attr, productId };
                }
                else
                {
                    field = "TagNumber";
                    query = string.Format("Delete from BatchPhysicalCountTagsProducts where PCNumber = ? and Location = ? and {0} = ?", field);
                    args = new object[] { PC, loc, itemValue };
                }

                var result1 = true;
                try
                {
                    DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", query, args);
                    result1 = true;
                    MessageDelete = field + " successfully deleted.";
                }
                catch
                {
                    result1 = false;
                    MessageDelete = "An error occurred trying to delete this " + field + ". Please, verify.";
                }

                return result1;
            });
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
