/*
 * Backs a form that creates or edits a physical count header, a row in the PhysicalCount table of
 * the local LumberTrackPicking.db database identified by count number and location. The
 * constructor fills defaults and loads location choices into Items. InsertPhysicalCount inserts
 * only when ValidateRow finds no existing row with the same number and location. UpdatePC rewrites
 * a count's location, status, sub-location and counter and moves its
 * BatchPhysicalCountTagsProducts rows to the new location with it. GetLatestCountNum reads the
 * highest stored count number, and both writes report through MessageInsert or MessageUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Batch Add PhysicalCount Tagged
    /// </summary>
    public class BatchAddPhysicalCountTaggedViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// WorkOrderList
        /// </summary>
        private List<PhysicalCount> WorkOrderList;

        /// <summary>
        /// PCNumber
        /// </summary>
        private string pcnumber;
        /// <summary>
        /// CountBy
        /// </summary>
        private string cntby;
        /// <summary>
        /// Status
        /// </summary>
        private string status;
        /// <summary>
        /// Loc
        /// </summary>
        private string loc;
        /// <summary>
        /// SubLoc
        /// </summary>
        private string subloc;
        /// <summary>
        /// Started
        /// </summary>
        private string started;
        /// <summary>
        /// TT
        /// </summary>
        private string tt;
        /// <summary>
        /// Enabled
        /// </summary>
        private bool enabled;
        /// <summary>
        /// EnabledCountBy
        /// </summary>
        private bool enabledcountby;
        /// <summary>
        /// PhysicalCountList
        /// </summary>
        private List<PhysicalCount> physicalcountlist;
        /// <summary>
        /// IsTagged
        /// </summary>
        private bool istagged;
        /// <summary>
        /// IsNonTag
        /// </summary>
        private bool isnontag;

        /// <summary>
        /// PCNumber
        /// </summary>
        public string PCNumber
        {
            get
            {
                return pcnumber;
            }
            set
            {
                // PCNumber is held as text while stored rows keep it as a number; ValidateRow and
                // ValidateRowUpdate compare them by converting the stored value to text.
                if (pcnumber != value)
                {
                    pcnumber = value;
                    OnPropertyChanged("PCNumber");
                }
            }
        }

        /// <summary>
        /// CountBy
        /// </summary>
        public string CountBy
        {
            get
            {
                return cntby;
            }
            set
            {
                // CountBy is written on insert and on every UpdatePC, and ClearValues leaves it
                // set.
                if (cntby != value)
                {
                    cntby = value;
                    OnPropertyChanged("CountBy");
                }
            }
        }

        /// <summary>
        /// MessageInsert
        /// </summary>
        public string MessageInsert { get; set; }

        /// <summary>
        /// MessageUpdate
        /// </summary>
        public string MessageUpdate { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Loc
        /// </summary>
        public string Loc
        {
            get
            {
                return loc;
            }
            set
            {
                if (loc != value)
                {
                    loc = value;
                    OnPropertyChanged("Loc");
                }
            }
        }

        /// <summary>
        /// SubLoc
        /// </summary>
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


        /// <summary>
        /// Started
        /// </summary>
        public string Started
        {
            get
            {
                return started;
            }
            set
            {
                if (started != value)
                {
                    started = value;
                    OnPropertyChanged("Started");
                }
            }
        }

        /// <summary>
        /// TT
        /// </summary>
        public string TT
        {
            get
            {
                return tt;
            }
            set
            {
                if (tt != value)
                {
                    tt = value;
                    OnPropertyChanged("TT");
                }
            }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// EnabledCountBy
        /// </summary>
        public bool EnabledCountBy
        {
            get
            {
                return enabledcountby;
            }

            set
            {
                if (enabledcountby != value)
                {
                    enabledcountby = value;
                    OnPropertyChanged("EnabledCountBy");
                }
            }
        }

        /// <summary>
        /// PhysicalCountList
        /// </summary>
        public List<PhysicalCount> PhysicalCountList
        {
            get
            {
                return physicalcountlist;
            }
            set
            {
                if (physicalcountlist != value)
                {
                    physicalcountlist = value;
                    OnPropertyChanged("PhysicalCountList");
                }
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// IsTagged
        /// </summary>
        public bool IsTagged
        {
            get
            {
                return istagged;
            }
            set
            {
                if (istagged != value)
                {
                    istagged = value;
                    OnPropertyChanged("IsTagged");
                }
            }
        }

        /// <summary>
        /// IsNonTag
        /// </summary>
        public bool IsNonTag
        {
            get
            {
                return isnontag;
            }
            set
            {
                if (isnontag != value)
                {
                    isnontag = value;
                    OnPropertyChanged("IsNonTag");
                }
            }
        }

        /// <summary>
        /// IsDefault
        /// </summary>
        public int IsDefault
        {
            get;set;
        }

        /// <summary>
        /// LocalDB
        /// </summary>
        private ILocalBase LocalDB;

        /// <summary>
        /// Items
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> Items { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public BatchAddPhysicalCountTaggedViewModel()
		{
            Title = "Add Physical Count";
            LocalDB = DependencyService.Get<ILocalBase>();
            // Started is stored as text in yyyy-MM-dd form, so its text order matches date order.
            Started = DateTime.Today.ToString("yyyy-MM-dd");
            // A new count starts with status W; UpdatePC can later write a different status.
            Status = "W";
            // IsTagged decides the Tagged column value that InsertPhysicalCount writes: 1 when
            // true, 0 when false.
            IsTagged = true; 
            Enabled = true;
            EnabledCountBy = true;
            var invPortal = DependencyService.Get<IDependencyCodesMasterActions>();
            // Result blocks the constructor until the location list has loaded, so Items is filled
            // before the view model is returned.
            Items = invPortal.LoadLocation().Result;
		}

        /// <summary>
        /// Validates if the record exists in the db
        /// </summary>
        /// <returns></returns>
        public bool ValidateRow()
        {
            bool retDb = true;

            // The predicate accepts every row, so the whole PhysicalCount table is read and
            // matched in memory; the list is also stored in PhysicalCountList, which raises a
            // change notice.
            Func<PhysicalCount, bool> predicate = delegate (PhysicalCount w)
            {
                return true;
            };
            PhysicalCountList = LocalDB.ExecuteQuery("LumberTrackPicking.db", predicate);

            // A duplicate is any stored count with the same number and exactly the same Loc,
            // compared case-sensitively and without trimming, and finding one returns false.
            // Example: if count 12 at "YARD" exists, 12 at "YARD" is refused while 12 at "Yard"
            // passes.
            if (PhysicalCountList.Any((PhysicalCount x) => x.PCNumber.ToString() == PCNumber && x.Loc == Loc))
            {
                retDb = false;
            }
            return retDb;
        }

        /// <summary>
        /// Validates if the record exists in the db for edit
        /// </summary>
        /// <returns></returns>
        public bool ValidateRowUpdate()
        {
            bool retDb = true;

            Func<PhysicalCount, bool> predicate = delegate (PhysicalCount w)
            {
                return true;
            };
            PhysicalCountList = LocalDB.ExecuteQuery("LumberTrackPicking.db", predicate);
            // Unlike ValidateRow, this also matches SubLoc, and locations are trimmed and
            // upper-cased first, so " yard " and "YARD" count as the same. A null SubLoc makes the
            // right side null, which no trimmed stored text equals, so no duplicate is found.
            if (PhysicalCountList.Any((PhysicalCount x) => x.PCNumber.ToString() == PCNumber && x.Loc.Trim().ToUpper() == Loc.Trim().ToUpper() && x.SubLoc.Trim().ToUpper() == SubLoc?.Trim().ToUpper()))
            {
                retDb = false;
            }

            return retDb;
        }

        /// <summary>
        /// Insert a new PhysicalCount
        /// </summary>
        /// <returns></returns>
        public Task<bool> InsertPhysicalCount()
		{
			return Task.Run(() =>
            {
                // IsDefault is set here from IsTagged, turning it into the 1 or 0 stored in the
                // Tagged column.
                if (IsTagged)
                {
                    IsDefault = 1;
                }
                else
                {
                    IsDefault = 0;
                }

                // ValidateRow reads the table again, so the check also sees rows added since the
                // form opened.
                if (ValidateRow())
                {
                    string str = "Insert into PhysicalCount (PCNumber, Status, Loc, SubLoc, Started, Tagged, TT, CountBy) Values (";
                    str = str + "?, ?, ?, ?, ?, ?, ?, ?)";

                    // Placeholders follow the column list; PCNumber goes in as text and null texts
                    // become empty strings.
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { PCNumber, Status ?? string.Empty, Loc ?? string.Empty, SubLoc ?? string.Empty, Started ?? string.Empty, IsDefault, TT ?? string.Empty, CountBy ?? string.Empty });

                    // The message is built before ClearValues, which empties PCNumber and would
                    // drop the number from the text.
                    MessageInsert = "Physical Count #: " + PCNumber.ToString() + " successfully added.";
                    // ClearValues keeps CountBy, IsTagged and both Enabled flags, so they carry
                    // into the next count entered.
                    ClearValues();
                    return true;
                }
                else
                {
                    // Nothing is written here; the caller gets false along with this message.
                    MessageInsert = "Physical Count #: " + PCNumber.ToString() + " already exists for " + Loc + " location.";
                    return false;
                }
            });
		}

        /// <summary>
        /// Gets the latest PC num to use as a default 
        /// </summary>
        public int GetLatestCountNum()
        {
            // retData starts at 0 but is always replaced, either by the top number or by -1.
            int retData = 0;
            try
            {
                Func<PhysicalCount, bool> predicate = delegate (PhysicalCount w)
                {
                    return true;
                };
                WorkOrderList = LocalDB.ExecuteQuery("LumberTrackPicking.db", predicate);
                // Orders all counts by number, highest first, and returns that top number rather
                // than the next one to use. Example: stored numbers 3, 12 and 7 give 12. With an
                // empty table FirstOrDefault yields null, reading PCNumber throws, and the catch
                // returns -1, as it does for a failing query.
                retData = (from x in WorkOrderList
                          orderby x.PCNumber descending
                          select x).FirstOrDefault().PCNumber;
            }
            catch (Exception)
            {
                retData = -1;
            }

            return retData;
        }

        /// <summary>
        /// Update the Physical Count after editing
        /// </summary>
        /// <param name="NewLoc"></param>
        /// <param name="OldLoc"></param>
        /// <param name="NewSt"></param>
        /// <param name="NewSubLoc"></param>
        /// <param name="PC"></param>
        /// <param name="isEdited"></param>
        /// <returns></returns>
        public Task<bool> UpdatePC(string NewLoc, string OldLoc, string NewSt, string NewSubLoc, string PC, bool isEdited)
        {
            return Task.Run(() =>
            {
                try
                {
                    // When isEdited is false, the new values are checked first with
                    // ValidateRowUpdate. That check reads the PCNumber, Loc and SubLoc properties
                    // rather than the NewLoc and NewSubLoc arguments, so those properties must
                    // hold the values to check. When isEdited is true, the check is skipped.
                    if (!isEdited)
                    {
                        if (ValidateRowUpdate())
                        {
                            // Rows are found by PC and OldLoc, so the old location has to be
                            // passed even when it is unchanged.
                            string str = "Update PhysicalCount Set Loc = ?, Status = ?, SubLoc = ?, CountBy = ? Where PCNumber = ? and Loc = ?";
                            LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { NewLoc ?? string.Empty, NewSt ?? string.Empty, NewSubLoc ?? string.Empty, CountBy ?? string.Empty, PC, OldLoc ?? string.Empty });

                            // The product rows of this count are moved to the same new location
                            // and sub-location, so they stay keyed to their count; the two updates
                            // run as separate statements.
                            string str2 = "Update BatchPhysicalCountTagsProducts Set Location = ?, SubLoc = ? Where PCNumber = ? and Location = ?";
                            LocalDB.ExecuteSQL("LumberTrackPicking.db", str2, new object[] { NewLoc ?? string.Empty, NewSubLoc ?? string.Empty, PC, OldLoc ?? string.Empty });

                            // The message uses the PCNumber property, not the PC argument.
                            MessageUpdate = "Physical Count #: " + PCNumber.ToString() + " successfully modified.";
                            return true;
                        }
                        else
                        {
                            MessageUpdate = "Physical Count #:" + PCNumber.ToString() + " already exists for " + Loc + " location.";
                            return false;
                        }
                    }
                    else
                    {
                        // Same two updates as the branch above, without the duplicate check.
                        string str = "Update PhysicalCount Set Loc = ?, Status = ?, SubLoc = ?, CountBy = ? Where PCNumber = ? and Loc = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { NewLoc ?? string.Empty, NewSt ?? string.Empty, NewSubLoc ?? string.Empty, CountBy ?? string.Empty, PC, OldLoc ?? string.Empty });

                        string str2 = "Update BatchPhysicalCountTagsProducts Set Location = ?, SubLoc = ? Where PCNumber = ? and Location = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", str2, new object[] { NewLoc ?? string.Empty, NewSubLoc ?? string.Empty, PC, OldLoc ?? string.Empty });

                        MessageUpdate = "Physical Count #: " + PCNumber.ToString() + " successfully modified.";
                        return true;
                    }
                }
                catch (Exception)
                {
                    // Any exception from the check or either update ends here; the exception is
                    // discarded and a fixed message is set.
                    MessageUpdate = "An error occurred trying to update Physical Count #: " + PCNumber.ToString() + ".";
                    return false;
                }
            });
        }

        /// <summary>
        /// Clear Values
        /// </summary>
        private void ClearValues()
        {
            // Clears the header fields after an insert, leaving PCNumber as empty text.
            PCNumber = string.Empty;
            Status = string.Empty;
            Loc = string.Empty; 
            SubLoc = string.Empty;
            Started = string.Empty;
            TT = string.Empty;
        }

        /// <summary>
        /// Field PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged function
        /// </summary>
        /// <param name="property"></param>
        protected virtual void OnPropertyChanged(string property)
		{
			// The handler is copied to a local first, so a subscriber removed on another thread
			// between the null check and the call cannot leave a null delegate to invoke.
			var changed = PropertyChanged;

			if (changed != null)
			{
				changed(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
