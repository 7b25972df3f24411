/*
 * Implements the shared code-master actions on Android against the local SQLite database. Most
 * members open a command on the shared LocalData.Connection, run one SQL statement against the
 * Code or PriceTable table (or LogRule for volumes), and wrap the work in Task.Run so callers can
 * await it off the UI thread. Many of the later members also take a static lock shared by every
 * instance, so those members run one at a time. Add, Update and Delete instead edit the DataTable
 * reached through a CodesMasterForm's CodesMaster and call its Update to persist. The scale-slip
 * lookups go through an ILocalBase service against FiberTrack.db rather than the direct
 * connection.
 */
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.Android.DependencySvcImpl;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Utils;
using Mono.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(DependencyCodesMasterImpl))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    /// <summary>
    /// The assembly-level Dependency attribute registers this type, so shared Xamarin.Forms code
    /// obtains it through DependencyService.Get&lt;IDependencyCodesMasterActions&gt;() rather than
    /// constructing it directly.
    /// </summary>
    class DependencyCodesMasterImpl : IDependencyCodesMasterActions
    {
        /// <summary>
        /// GetMaxID, GetLatestScaleSlip and GetLatestScaledSale each overwrite this property with a
        /// fresh DependencyService lookup, so a value assigned from outside lasts only until one of
        /// them runs.
        /// </summary>
        public Common.Interfaces.ILocalBase LocalDB { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance. Only members that lock on it exclude each
        /// other. The query methods near the top of the class (LoadLocation through
        /// GetSubLocValues, except GetInfoByPriceTableId) use the same connection without taking
        /// it.
        /// </summary>
        private static readonly object collisionLock = new object();
        /// <summary>
        /// Builds one string with a " * " bullet and a "\n\r" ending per broken rule. For example,
        /// rules "A" and "B" give " * A\n\r * B\n\r". With no broken rules it returns string.Empty,
        /// which is how Validate reports a pass to its caller.
        /// </summary>
        private string DisplayBrokenRules(Data.Validation validation)
        {
            string retval = string.Empty;
            foreach (RuleControl rule in validation.BrokenRules)
            {
                retval += " * " + rule.Rule.Description + "\n\r";
            }
            return retval;
        }
        /// <summary>
        /// Stores a Bluetooth tag printer as two TAGPRINTER rows: PRINTERTYPE set to BT and
        /// PRINTERADDRESS set to the given address. Each key is deleted before it is inserted, so
        /// repeated calls leave one row per key instead of piling up duplicates. The four commands
        /// run one after another with no transaction. A failure partway through can leave the type
        /// row written without the address row.
        /// </summary>
        public void AddBTPrinterAddress(string address)
        {
            using (SqliteCommand command = LocalData.Connection.CreateCommand())
            {
                // The key is removed first so the following INSERT never adds a second PRINTERTYPE
                // row.
                command.CommandText = "DELETE FROM Code Where Prefix='TAGPRINTER' and Code='PRINTERTYPE' ";
                command.ExecuteNonQuery();
            }
            using (SqliteCommand command = LocalData.Connection.CreateCommand())
            {
                command.CommandText = "INSERT INTO Code (Prefix, Code, Val) VALUES ('TAGPRINTER', 'PRINTERTYPE','BT')";
                command.ExecuteNonQuery();
            }
            using (SqliteCommand command = LocalData.Connection.CreateCommand())
            {
                command.CommandText = "DELETE FROM Code Where Prefix='TAGPRINTER' and Code='PRINTERADDRESS'";
                command.Parameters.Add(new SqliteParameter("@p1", address));
                command.ExecuteNonQuery();
            }
            using (SqliteCommand command = LocalData.Connection.CreateCommand())
            {
                // The address is bound as @p1, so any text, including quotes, is stored exactly as
                // given without changing the SQL.
                command.CommandText = "INSERT INTO Code (Prefix, Code, Val) VALUES ('TAGPRINTER', 'PRINTERADDRESS', @p1)";
                command.Parameters.Add(new SqliteParameter("@p1", address));
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Reuses the renderer already attached to the Entry and creates one only when none exists.
        /// It returns the native Android EditText behind it, or null when there is no
        /// EntryRenderer.
        /// </summary>
        private global::Android.Widget.EditText GetEditTextFromEditor(Xamarin.Forms.Entry editor)
        {
            // GetRenderer's result is cast with a hard cast, so a renderer of another type throws
            // InvalidCastException there. CreateRenderer's result is cast with as, so a mismatch
            // on that branch yields null instead.
            var platformRenderer = (EntryRenderer)Platform.GetRenderer(editor) ?? Platform.CreateRenderer(editor) as EntryRenderer;
            return platformRenderer?.Control;
        }

        /// <summary>
        /// Gives native focus to the Entry's EditText and, when the device is in touch mode, forces
        /// the soft keyboard open. If no EditText can be obtained, the method does nothing.
        /// </summary>
        public void SetFocus(Entry entry)
        {
            var editText = GetEditTextFromEditor(entry);
            if (editText != null)
            {
                editText.RequestFocus();
            }
            // Outside touch mode the view is being navigated by keys, so the keyboard is not
            // forced open. ShowFlags.Forced keeps it up until it is explicitly hidden.
            if (editText != null && editText.IsInTouchMode)
            {
                var imm = (global::Android.Views.InputMethods.InputMethodManager)
                    Forms.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
                imm.ToggleSoftInput(
                    global::Android.Views.InputMethods.ShowFlags.Forced, global::Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }

        //Get locations from Code table in local database
        public Task<ObservableCollection<string>> LoadLocation()
        {
            // The collection is created before the task but filled only inside it. It reaches the
            // caller after every row is added, so no CollectionChanged subscriber sees the
            // intermediate adds.
            ObservableCollection<string> locList = new ObservableCollection<string>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    // DISTINCT lists a location code once even when several LOC rows share it. No
                    // ORDER BY is given, so items come back in whatever order SQLite returns them.
                    command.CommandText = "SELECT distinct Code FROM Code where Prefix='LOC'";
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // A NULL Code comes back as DBNull, whose ToString is an empty string,
                            // so such rows add "" rather than null.
                            locList.Add(reader["Code"]?.ToString());
                        }
                    }
                }
                return locList;
            });
        }
        //Get SubLoc from Code table in local database
        public Task<ObservableCollection<string>> LoadSubLoc()
        {
            // The value collected here is the Prefix, not the Code. Every prefix that owns at
            // least one row whose Val is SUBLOCATION is returned once.
            ObservableCollection<string> subLocList = new ObservableCollection<string>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Prefix FROM Code where Val='SUBLOCATION'";
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            subLocList.Add(reader["Prefix"]?.ToString());
                        }
                    }
                }
                return subLocList;
            });
        }

        /// <summary>
        /// Reads the Sequence column of the DEFAULTS row for the given code. If several rows match,
        /// each non-empty value overwrites the previous one, so the last non-empty one read wins.
        /// No match, or only NULL or empty values, gives string.Empty.
        /// </summary>
        public Task<string> GetSequenceDef(string strCode)
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Sequence FROM Code WHERE Prefix = 'DEFAULTS' AND  Code = @code";
                    command.Parameters.Add(new SqliteParameter("@code", strCode));
                    using (SqliteDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // A NULL Sequence becomes "" through DBNull.ToString and is skipped by
                            // the check below, leaving any earlier value in place.
                            string sFlag = dr["Sequence"]?.ToString();
                            if (!string.IsNullOrEmpty(sFlag))
                                strDefValue = sFlag;
                        }
                    }
                }
                return strDefValue;
            });
        }

        /// <summary>
        /// Same lookup as GetSequenceDef but on the Val column of the DEFAULTS row for the given
        /// code. The last non-empty value read wins, and string.Empty means no usable value.
        /// </summary>
        public Task<string> GetValueFromCodesMaster(string strCode)
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'DEFAULTS' AND Code = @code";
                    command.Parameters.Add(new SqliteParameter("@code", strCode));
                    using (SqliteDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string sFlag = dr["Val"]?.ToString();
                            if (!string.IsNullOrEmpty(sFlag))
                                strDefValue = sFlag;
                        }
                    }
                }
                return strDefValue;
            });
        }

        //Get labels for a prodType from Code table in local database
        public Task<object> GetLabelsForProType(string proType)
        {
            ObservableCollection<LabelValues> labelsList = new ObservableCollection<LabelValues>();

            // The result is typed as Task<object> but always carries an
            // ObservableCollection<LabelValues>, so callers must cast it back.
            return Task.Run<object>(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    // Only codes LABEL1 through LABEL6 under the product-type prefix are read. The
                    // concatenation yields "and( Code = ...", which SQLite accepts without a
                    // space. DISTINCT applies to the whole Code/Val/Sequence triple.
                    command.CommandText = "SELECT distinct Code,Val,Sequence FROM Code where Prefix=@proType" + " and" +
                        "( Code = 'LABEL1' OR Code = 'LABEL2' OR Code = 'LABEL3' OR Code = 'LABEL4' OR Code = 'LABEL5' OR Code = 'LABEL6')";
                    command.Parameters.Add(new SqliteParameter("@proType", proType));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string lblCode = reader["Code"]?.ToString();
                            string lblName = reader["Val"]?.ToString();
                            string lblSeq = reader["Sequence"]?.ToString();
                            // A label row whose Val is NULL or empty is skipped, so leaving a
                            // label's text blank keeps that label out of the list.
                            if (!string.IsNullOrEmpty(lblName))
                                labelsList.Add(new LabelValues { Code = lblCode, LabelName = lblName, Sequence = lblSeq });
                        }
                    }
                }
                return labelsList;
            });

        }

        /// <summary>
        /// Returns the distinct codes stored under a prefix. NULL or empty codes are kept as ""
        /// entries, so the list has one item per distinct row, including blank ones.
        /// </summary>
        public Task<ObservableCollection<string>> GetValuesForSequence(string prefix)
        {
            ObservableCollection<string> labelsList = new ObservableCollection<string>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code FROM Code where Prefix=@prefix";
                    command.Parameters.Add(new SqliteParameter("@prefix", prefix));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string val = reader["Code"]?.ToString();

                            if (!string.IsNullOrEmpty(val))
                                labelsList.Add(val);
                            else
                                labelsList.Add(string.Empty);
                        }
                    }
                }
                return labelsList;
            });
        }

        //Add details record in Code Master
        public void Add(CodesMasterForm codesMaster)
        {
            // The flyer's first child is used as the page that holds the entryCode, entryValue and
            // entrySequence inputs that this method, Update and Delete rely on.
            HHFlyerLayout flyer = codesMaster.FindByName<HHFlyerLayout>("flyer");
            View codePage = flyer.Children.FirstOrDefault();

            // Only New mode saves anything. In any other mode the method returns without a write
            // or a message.
            if (flyer.Mode == HHFlyerLayout.ViewMode.New)
            {
                DataTable detailTable = codesMaster.GetCodesMaster<CodesMaster>().LoadDetails(codesMaster.CurrentHeaderID);
                CodesMaster master = codesMaster.GetCodesMaster<CodesMaster>();

                // The new row takes its Prefix from the form's current header, so the detail is
                // filed under the header selected on screen.
                DataRow detailRow = detailTable.NewRow();
                detailRow["Prefix"] = codesMaster.CurrentHeaderID;
                detailRow["Code"] = codePage.FindByName<HHIconEntry>("entryCode").Text;
                detailRow["Val"] = codePage.FindByName<HHIconEntry>("entryValue").Text;
                detailRow["Sequence"] = codePage.FindByName<HHIconEntry>("entrySequence").Text;
                detailTable.Rows.Add(detailRow);
                // master.Update runs while the new row is still flagged as Added. AcceptChanges
                // comes afterwards and marks it Unchanged, so a later Update on the same table
                // does not see it as pending again.
                master.Update();
                detailTable.AcceptChanges();
                // The master is stored back on the form so the form keeps the object that now
                // reflects the saved table.
                codesMaster.SetCodesMaster<CodesMaster>(master);
                MessageBox.Show(string.Format("Code {0} has been saved", detailRow["Code"].ToString()), false, true);
            }
        }

        //Update details record in Code Master
        public void Update(CodesMasterForm codesMaster, int index)
        {
            // Replaces the detail row at the given index in two persisted steps: the old row is
            // deleted and saved, then a row built from the editor inputs is inserted at the same
            // position and saved. There is no mode check here, unlike Add. An index outside the
            // loaded rows makes Rows[index] throw IndexOutOfRangeException before anything is
            // written.
            HHFlyerLayout flyer = codesMaster.FindByName<HHFlyerLayout>("flyer");
            View codePage = flyer.Children.FirstOrDefault();

            DataTable detailTable = codesMaster.GetCodesMaster<CodesMaster>().LoadDetails(codesMaster.CurrentHeaderID);
            CodesMaster master = codesMaster.GetCodesMaster<CodesMaster>();

            // NewRow gives a row with the table's schema that is not yet part of Rows, so filling
            // it does not disturb the row being replaced.
            DataRow detailRow = detailTable.NewRow();

            DataRow detailRowToBeUpdated = detailTable.Rows[index];

            detailRow["Prefix"] = codesMaster.CurrentHeaderID;
            detailRow["Code"] = codePage.FindByName<HHIconEntry>("entryCode").Text;
            detailRow["Val"] = codePage.FindByName<HHIconEntry>("entryValue").Text;
            detailRow["Sequence"] = codePage.FindByName<HHIconEntry>("entrySequence").Text;

            // After Delete, Update and AcceptChanges, the deleted row is gone from Rows, so the
            // InsertAt below fills the freed slot. For example, rows [A, B, C] with index 1 become
            // [A, C], then [A, new, C].
            detailRowToBeUpdated.Delete();
            master.Update();
            detailTable.AcceptChanges();

            // The inserted row is flagged as Added, and the second master.Update persists it
            // before AcceptChanges clears that flag.
            detailTable.Rows.InsertAt(detailRow, index);
            master.Update();
            detailTable.AcceptChanges();
            codesMaster.SetCodesMaster<CodesMaster>(master);
            MessageBox.Show(string.Format("Code {0} has been updated", detailRow["Code"].ToString()), false, true);
        }

        //Delete details record from Code Master
        public void Delete(CodesMasterForm codesMaster, int index)
        {
            // Removes the detail row at the given index, persists the removal and accepts changes,
            // then reports the deleted code. An out-of-range index throws before anything is
            // written.
            DataTable detailTable = codesMaster.GetCodesMaster<CodesMaster>().LoadDetails(codesMaster.CurrentHeaderID);
            CodesMaster master = codesMaster.GetCodesMaster<CodesMaster>();

            DataRow detailRowToBeUpdated = detailTable.Rows[index];
            // The code is read before Delete because reading the current values of a deleted
            // DataRow throws DeletedRowInaccessibleException, so the message could not be built
            // afterwards.
            string codeVal = detailRowToBeUpdated["Code"].ToString();

            detailRowToBeUpdated.Delete();
            master.Update();
            detailTable.AcceptChanges();
            codesMaster.SetCodesMaster<CodesMaster>(master);
            MessageBox.Show(string.Format("Code {0} has been deleted", codeVal), false, true);
        }

        // method to validate mandatory fields
        public string Validate(CodesMasterForm codesMaster, HHFlyerLayout layout)
        {
            // Checks only the "Code" rule, using the entryCode view found on the layout passed in.
            // An empty result from DisplayBrokenRules means the code passed.
            View entryCode = layout.FindByName<View>("entryCode");
            Data.Validation brokenRulesDetails = codesMaster.GetCodesMaster<CodesMaster>().DetailsValidation;
            brokenRulesDetails.ValidateControl("Code", entryCode);
            return DisplayBrokenRules(brokenRulesDetails);
        }

        //Populate the listview from code master
        public ObservableCollection<object> DataRefresh(object codesMaster, string currentHeaderId)
        {
            // The master arrives as object and is cast to CodesMaster. Any other type throws
            // InvalidCastException. The details loaded for the header are turned into an
            // observable collection for the list view.
            DataTable detailsTable = ((CodesMaster)codesMaster).LoadDetails(currentHeaderId);
            return detailsTable.GetCodesMasterObservable();
        }

        //Fills the listview
        public ObservableCollection<string> LoadDefault(object codesMaster)
        {
            // Builds the header list from the first column of each header row. A NULL value there
            // becomes "" through DBNull.ToString.
            ObservableCollection<string> prodList = new ObservableCollection<string>();

            foreach (DataRow dr in ((CodesMaster)codesMaster).LoadHeaders().Rows)
            {
                prodList.Add(dr.ItemArray[0].ToString());
            }
            return prodList;
        }

        /// <summary>
        /// Delegates to CodesMasterData.GetDefault and turns a null result into string.Empty, so
        /// callers always receive a string.
        /// </summary>
        public string GetDefault(string str)
        {
            string retVal = string.Empty;
            object prodType = CodesMasterData.GetDefault(str);
            if (prodType != null)
                retVal = prodType.ToString();
            return retVal;
        }

        /// <summary>
        /// Reads Val of the CONFIG SENDFILEWEB row. The last non-empty value read wins, and
        /// string.Empty means the setting is absent or blank.
        /// </summary>
        public Task<string> IsSendFileConfig()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'CONFIG' AND  Code = 'SENDFILEWEB'";
                    using (SqliteDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string sFlag = dr["Val"]?.ToString();
                            if (!string.IsNullOrEmpty(sFlag))
                                strDefValue = sFlag;
                        }
                    }
                }
                return strDefValue;
            });
        }
        /// <summary>
        /// Reads Val of the CONFIG BARCODEDELIM row without taking the lock. The last non-empty
        /// value read wins, and string.Empty means no delimiter is configured.
        /// </summary>
        public Task<string> BarCodeDelimeter()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'CONFIG' AND  Code = 'BARCODEDELIM'";
                    using (SqliteDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // A NULL Val is DBNull here, whose ToString gives "", so it is treated
                            // the same as a blank value.
                            string strVal = dr["Val"].ToString();
                            if (!string.IsNullOrEmpty((strVal).ToString()))
                                strDefValue = strVal;

                        }
                    }
                }
                return strDefValue;
            });
        }

        /// <summary>
        /// Turns every UDFSLPHDR row into a SlpHdrValues holding Code, Val and Sequence as text.
        /// Unlike the label lookup, rows with blank values are kept. DISTINCT removes only rows
        /// that are identical in all three columns.
        /// </summary>
        public Task<ObservableCollection<SlpHdrValues>> GetUDFslpHdr()
        {
            SlpHdrValues hdrValue;
            ObservableCollection<SlpHdrValues> slpHdrList = new ObservableCollection<SlpHdrValues>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code,Val,Sequence FROM Code where Prefix='UDFSLPHDR'";
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            hdrValue = new SlpHdrValues();
                            hdrValue.Code = reader["Code"].ToString();
                            hdrValue.Val = reader["Val"].ToString();
                            hdrValue.Seq = reader["Sequence"].ToString(); ;
                            if (hdrValue != null)
                            {
                                slpHdrList.Add(hdrValue);
                                hdrValue = null;
                            }
                        }
                    }
                }
                return slpHdrList;
            });
        }

        /// <summary>
        /// Same mapping as GetUDFslpHdr but into LogHdrValues, with the prefix supplied by the
        /// caller as a bound parameter rather than fixed in the SQL.
        /// </summary>
        public Task<ObservableCollection<LogHdrValues>> GetUDFlogHdr(string udfTable)
        {
            LogHdrValues hdrValue;
            ObservableCollection<LogHdrValues> logHdrList = new ObservableCollection<LogHdrValues>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Distinct Code,Val,Sequence FROM Code where Prefix = @prefix";
                    command.Parameters.Add(new SqliteParameter("@prefix", udfTable));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            hdrValue = new LogHdrValues();
                            hdrValue.Code = reader["Code"].ToString();
                            hdrValue.Val = reader["Val"].ToString();
                            hdrValue.Seq = reader["Sequence"].ToString(); ;
                            if (hdrValue != null)
                            {
                                logHdrList.Add(hdrValue);
                                hdrValue = null;
                            }
                        }
                    }
                }
                return logHdrList;
            });
        }

        /// <summary>
        /// Same as GetUDFslpHdr, but the prefix comes from the caller, so one method can read any
        /// slip header definition stored under its own prefix.
        /// </summary>
        public Task<ObservableCollection<SlpHdrValues>> GetUDFslpSaleHdr(string SlpHdrSale)
        {
            SlpHdrValues hdrValue;
            ObservableCollection<SlpHdrValues> slpHdrList = new ObservableCollection<SlpHdrValues>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code,Val,Sequence FROM Code where Prefix=@prefix";
                    command.Parameters.Add(new SqliteParameter("@prefix", SlpHdrSale));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            hdrValue = new SlpHdrValues();
                            hdrValue.Code = reader["Code"].ToString();
                            hdrValue.Val = reader["Val"].ToString();
                            hdrValue.Seq = reader["Sequence"].ToString(); ;
                            if (hdrValue != null)
                            {
                                slpHdrList.Add(hdrValue);
                                hdrValue = null;
                            }
                        }
                    }
                }
                return slpHdrList;
            });
        }

        /// <summary>
        /// Same as GetUDFlogHdr. The caller supplies the prefix, and each distinct row becomes a
        /// LogHdrValues.
        /// </summary>
        public Task<ObservableCollection<LogHdrValues>> GetUDFlogSaleHdr(string udfSaleTable)
        {
            LogHdrValues hdrValue;
            ObservableCollection<LogHdrValues> logHdrList = new ObservableCollection<LogHdrValues>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Distinct Code,Val,Sequence FROM Code where Prefix = @prefix";
                    command.Parameters.Add(new SqliteParameter("@prefix", udfSaleTable));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            hdrValue = new LogHdrValues();
                            hdrValue.Code = reader["Code"].ToString();
                            hdrValue.Val = reader["Val"].ToString();
                            hdrValue.Seq = reader["Sequence"].ToString(); ;
                            if (hdrValue != null)
                            {
                                logHdrList.Add(hdrValue);
                                hdrValue = null;
                            }
                        }
                    }
                }
                return logHdrList;
            });
        }

        /// <summary>
        /// Returns the highest TransID in ScaleSlipBatch from FiberTrack.db, or 0 when the result
        /// cannot be read as an int. For example, a maximum of 42 comes back as the text "42",
        /// which TryParse turns into 42.
        /// </summary>
        public Task<int> GetMaxID()
        {
            int retTransID = 0;
            return Task.Run(() =>
            {
                LocalDB = DependencyService.Get<Common.Interfaces.ILocalBase>();

                // .Result blocks, but only the pool thread started by Task.Run, not the caller.
                List<object> lstMaxID = LocalDB.ExecuteQueryAsync<object>("FiberTrack.db", " SELECT MAX(TransID) FROM ScaleSlipBatch ", false).Result.ToList();
                // A null list passes null to TryParse, which fails, so 0 is returned. A value that
                // is not an integer also falls back to 0.
                retTransID = int.TryParse((lstMaxID == null) ? null : lstMaxID.FirstOrDefault().ToString(), out int output) ? output : 0;
                return retTransID;
            });
        }

        /// <summary>
        /// Loads ScaleSlipBatch rows ordered newest SlipDate first and returns the first one. A
        /// null result or an empty table gives null.
        /// </summary>
        public Task<ScaleSlipBatch> GetLatestScaleSlip()
        {
            //Returns: the most recent scaleslip 

            return Task.Run(async () =>
            {
                LocalDB = DependencyService.Get<Common.Interfaces.ILocalBase>();
                IEnumerable<ScaleSlipBatch> data = await LocalDB.ExecuteQueryAsync<ScaleSlipBatch>("FiberTrack.db", "SELECT * FROM ScaleSlipBatch order by SlipDate DESC ", false);
                ScaleSlipBatch toret = (data == null) ? null : data.FirstOrDefault();
                return toret;
            });
        }

        /// <summary>
        /// Asks for the single row with the highest TransID. When no row exists, the freshly
        /// constructed empty ScaledSaleBatch is returned instead of null, unlike
        /// GetLatestScaleSlip.
        /// </summary>
        public Task<ScaledSaleBatch> GetLatestScaledSale()
        {
            //Returns: the most recent scaled sale 
            ScaledSaleBatch toret = new ScaledSaleBatch();
            return Task.Run(async () =>
            {
                LocalDB = DependencyService.Get<Common.Interfaces.ILocalBase>();
                List<ScaledSaleBatch> data = new List<ScaledSaleBatch>();
                data = (await LocalDB.ExecuteQueryAsync<ScaledSaleBatch>("FiberTrack.db", "SELECT * FROM ScaledSaleBatch order by TransID DESC LIMIT 1 ", false)).ToList();

                if (data.Count > 0)
                {
                    // LIMIT 1 leaves at most one row, so Last() is that row.
                    ScaledSaleBatch latestBatch = (data == null) ? null : data.Last();
                    toret = latestBatch;
                }
                return toret;
            });
        }

        /// <summary>
        /// Returns codes under a prefix ordered by Sequence, with codes that have no sequence moved
        /// to the end in the order they were read. For example, rows (A, no sequence), (B, "1"),
        /// (C, "2") are read as A, B, C because NULL sorts first, and the result is [B, C, A]. A
        /// row with a blank code adds "" at its place in the sequenced part.
        /// </summary>
        public Task<ObservableCollection<string>> GetCboValues(string Prefix)
        {
            ObservableCollection<string> valuesList = new ObservableCollection<string>();
            ObservableCollection<string> sequencelessList = new ObservableCollection<string>();
            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code, Sequence FROM Code where Prefix=@prefix ORDER BY Sequence";
                    command.Parameters.Add(new SqliteParameter("@prefix", Prefix));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string val = reader["Code"]?.ToString();
                            string seq = reader["Sequence"]?.ToString();
                            if (!string.IsNullOrEmpty(val))
                            {
                                if (string.IsNullOrEmpty(seq))
                                {
                                    sequencelessList.Add(val);
                                }
                                else
                                {
                                    //We are adding a code in the currently received order of the database, this should be ordered already
                                    valuesList.Add(val);
                                }
                            }
                            else
                                valuesList.Add(string.Empty);
                        }
                    };
                    //Add the codes without sequences at the end
                    if (sequencelessList.Any())
                    {
                        // The sequence-less codes are appended only after the reader loop has
                        // finished, so they always follow every sequenced code.
                        foreach (string seqLessCode in sequencelessList)
                        {
                            valuesList.Add(seqLessCode);
                        }
                    }
                }
                return valuesList;
            });
        }

        /// <summary>
        /// Returns each distinct Sequence stored for one prefix and code pair. A NULL or empty
        /// sequence is kept as "" so that the caller still sees that row.
        /// </summary>
        public Task<ObservableCollection<string>> GetCboSeqValues(string Prefix, string code)
        {
            ObservableCollection<string> valuesList = new ObservableCollection<string>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Sequence FROM Code where Prefix=@prefix and Code = @code";
                    command.Parameters.Add(new SqliteParameter("@prefix", Prefix));
                    command.Parameters.Add(new SqliteParameter("@code", code));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string val = reader["Sequence"]?.ToString();

                            if (!string.IsNullOrEmpty(val))
                                valuesList.Add(val);
                            else
                                valuesList.Add(string.Empty);
                        }
                    };
                }
                return valuesList;
            });
        }
        /// <summary>
        /// Lists every distinct PriceTableId in PriceTable, giving one entry per price table. A
        /// blank id becomes "".
        /// </summary>
        public Task<ObservableCollection<string>> GetPriceTableNames()
        {
            ObservableCollection<string> valuesList = new ObservableCollection<string>();
            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct PriceTableId FROM PriceTable";
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string val = reader["PriceTableId"]?.ToString();

                            if (!string.IsNullOrEmpty(val))
                                valuesList.Add(val);
                            else
                                valuesList.Add(string.Empty);
                        }
                    };
                }
                return valuesList;
            });
        }


        /// <summary>
        /// Returns the distinct codes under the given prefix, with blank codes kept as "". The
        /// query matches GetValuesForSequence, but the result is collected in a separate collection
        /// for the price-table dropdown.
        /// </summary>
        public Task<ObservableCollection<string>> GetCboPriceTableValues(string Prefix)
        {
            ObservableCollection<string> valuesPriceTableCboList = new ObservableCollection<string>();

            return Task.Run(async () =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code FROM Code where Prefix=@prefix";
                    command.Parameters.Add(new SqliteParameter("@prefix", Prefix));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string val = reader["Code"]?.ToString();

                            if (!string.IsNullOrEmpty(val))
                                valuesPriceTableCboList.Add(val);
                            else
                                valuesPriceTableCboList.Add(string.Empty);
                        }
                    };
                }
                return valuesPriceTableCboList;
            });
        }

        /// <summary>
        /// Returns 1 when PriceTable holds a row with this table id, species, grade and a Price
        /// equal to MBF, otherwise 0. For example, a stored row (T1, FIR, A, 12.5) with MBF 12.5
        /// gives 1, and with MBF 12.6 gives 0.
        /// </summary>
        public Task<int> ValidateRowInPriceTable(string PriceTableId, string Species, string Grade, double MBF)
        {
            int val = 0;

            return Task.Run(() =>
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    // LIMIT 1 caps the result at one row, so the loop below sets val at most once.
                    command.CommandText = "SELECT 1 as Val FROM PriceTable WHERE PriceTableId =@priceTableId" +
                        " AND Species = @species AND Grade =@grade AND Price =" +
                        "@price" + " LIMIT 1";
                    command.Parameters.Add(new SqliteParameter("@priceTableId", PriceTableId));
                    command.Parameters.Add(new SqliteParameter("@species", Species));
                    command.Parameters.Add(new SqliteParameter("@grade", Grade));
                    command.Parameters.Add(new SqliteParameter("@price", MBF));

                    using (SqliteDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int flag = 0;
                            if (int.TryParse(dr["Val"].ToString(), out flag))
                                val = flag;
                        }
                    }
                }

                return val;
            });
        }
        /// <summary>
        /// Maps every distinct row under the prefix, ordered by Sequence, into a SubLocValues with
        /// all four columns as text. The items are typed as object so the result can go straight to
        /// a generic list source. The collection is created inside the task, so each call gets its
        /// own.
        /// </summary>
        public Task<ObservableCollection<object>> GetSubLocValues(string Prefix)
        {
            return Task.Run(async () =>
            {
                ObservableCollection<object> svList = new ObservableCollection<object>();
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT distinct Code, Val, Sequence, Prefix FROM Code where Prefix = @prefix ORDER BY Sequence";
                    command.Parameters.Add(new SqliteParameter("@prefix", Prefix));
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string code = reader["Code"]?.ToString();
                            string val = reader["Val"]?.ToString();
                            string seq = reader["Sequence"]?.ToString();
                            string prefix = reader["Prefix"]?.ToString();

                            svList.Add(new SubLocValues { Code = code, Val = val, Sequence = seq, Prefix = prefix });
                        }
                    };
                }
                return svList;
            });
        }

        /// <summary>
        /// Reads under the shared lock, so it cannot interleave with the price-table insert, update
        /// and delete methods. Each distinct species, grade, price and override row of the table
        /// becomes a PriceTable object.
        /// </summary>
        public Task<ObservableCollection<object>> GetInfoByPriceTableId(string tableId)
        {
            ObservableCollection<object> valuesList = new ObservableCollection<object>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT distinct Species, Grade, Price, CanOverride FROM PriceTable" +
                            " WHERE PriceTableId = @priceTableId";
                        command.Parameters.Add(new SqliteParameter("@priceTableId", tableId));

                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                String specie = dr["Species"]?.ToString();
                                String grade = dr["Grade"]?.ToString();
                                // Price is parsed from text; CanOverride is stored as 1 or 0
                                // (see InsertPriceTableValue), so it is converted, not parsed.
                                double price = double.Parse(dr["Price"].ToString());
                                // Convert.ToBoolean turns 1 into true and 0 into false. A NULL
                                // CanOverride arrives as DBNull, and the conversion throws
                                // InvalidCastException.
                                bool canOver = Convert.ToBoolean(dr["CanOverride"]);

                                PriceTable p = new PriceTable();
                                p.Species = specie;
                                p.Grade = grade;
                                p.Price = price;
                                p.CanOverride = canOver;

                                valuesList.Add(p);
                            }
                        }
                    }
                    return valuesList;
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread while holding the shared lock. It returns true
        /// when the INSERT reports at least one row added.
        /// </summary>
        public bool InsertPriceTableValue(String PriceTableId, String Species, String Grade, double MBF, bool CanOv)
        {
            bool val;
            lock (collisionLock)
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    // The flag is stored as 1 or 0, which GetInfoByPriceTableId converts back into
                    // a bool.
                    int tempCanOv = 0;

                    if (CanOv == true)
                    {
                        tempCanOv = 1;
                    }

                    command.CommandText = "INSERT INTO PriceTable (PriceTableId, Species, Grade, Price, CanOverride) VALUES " +
                        "(@priceTableId, @species, @grade, @price, @canOverride)";
                    command.Parameters.Add(new SqliteParameter("@priceTableId", PriceTableId));
                    command.Parameters.Add(new SqliteParameter("@species", Species));
                    command.Parameters.Add(new SqliteParameter("@grade", Grade));
                    command.Parameters.Add(new SqliteParameter("@price", MBF));
                    command.Parameters.Add(new SqliteParameter("@canOverride", tempCanOv));

                    val = (command.ExecuteNonQuery() > 0);
                }
            }

            return val;
        }
        /// <summary>
        /// Finds rows by table id and the old species, grade and price, then writes the new
        /// species, grade, price and override flag. oldCanOv takes no part in the match. Every row
        /// matching the old key is changed, and the method returns true when at least one row was
        /// updated, false when none matched.
        /// </summary>
        public bool UpdatePriceTableValue(String PriceTableId, String Species, String Grade, double MBF, bool CanOv,
            String oldSpecies, String oldGrade, double oldMBF, bool oldCanOv)
        {
            lock (collisionLock)
            {
                bool val;
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    int tempCanOv = 0;

                    if (CanOv == true)
                    {
                        tempCanOv = 1;
                    }

                    // The SET clause uses the new values and the WHERE clause uses the old ones. A
                    // price is matched by exact equality with oldMBF.
                    command.CommandText = "UPDATE PriceTable set Species = @species, Grade = @grade, Price = " +
                        "@price" + ", CanOverride = " + "@canOverride" +
                        " WHERE PriceTableId = @priceTableId AND Species = @oldSpecies AND Grade = @oldGrade" +
                        " AND Price =" + "@oldPrice";
                    command.Parameters.Add(new SqliteParameter("@species", Species));
                    command.Parameters.Add(new SqliteParameter("@grade", Grade));
                    command.Parameters.Add(new SqliteParameter("@price", MBF));
                    command.Parameters.Add(new SqliteParameter("@canOverride", tempCanOv));
                    command.Parameters.Add(new SqliteParameter("@priceTableId", PriceTableId));
                    command.Parameters.Add(new SqliteParameter("@oldSpecies", oldSpecies));
                    command.Parameters.Add(new SqliteParameter("@oldGrade", oldGrade));
                    command.Parameters.Add(new SqliteParameter("@oldPrice", oldMBF));
                    val = (command.ExecuteNonQuery() > 0);
                }
                return val;
            }
        }

        /// <summary>
        /// Deletes every row of the table that matches species, grade and exact price. CanOv is
        /// accepted but not used in the match. Returns true when at least one row was removed.
        /// </summary>
        public bool DeletePriceTableValue(String PriceTableId, String Species, String Grade, double MBF, bool CanOv)
        {
            bool val;
            lock (collisionLock)
            {
                using (SqliteCommand command = LocalData.Connection.CreateCommand())
                {
                    command.CommandText = "DELETE FROM PriceTable WHERE PriceTableId = @priceTableId AND Species = @species" +
                        " AND Grade = @grade AND Price = " + "@price";
                    command.Parameters.Add(new SqliteParameter("@priceTableId", PriceTableId));
                    command.Parameters.Add(new SqliteParameter("@species", Species));
                    command.Parameters.Add(new SqliteParameter("@grade", Grade));
                    command.Parameters.Add(new SqliteParameter("@price", MBF));

                    val = (command.ExecuteNonQuery() > 0);
                }
            }
            return val;
        }

        //Change TagModeDefaults
        public Task<bool> UpdateTagModeDef(string ValNew, string Type)
        {
            // Sets Val of the COUNTERS row whose Code is Type. An UPDATE never inserts, so if that
            // row does not exist the result is false and nothing is stored.
            return Task.Run(() =>
            {
                bool val = false;
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "UPDATE Code set Val = @val WHERE Prefix = 'COUNTERS' AND Code = @code";
                        command.Parameters.Add(new SqliteParameter("@val", ValNew));
                        command.Parameters.Add(new SqliteParameter("@code", Type));
                        val = (command.ExecuteNonQuery() > 0);
                    }
                    return val;
                }
            });
        }

        /// <summary>
        /// Reads Val of the DEFAULTS TAGMODE row under the lock. The last non-empty value read
        /// wins, and string.Empty means no tag mode is set.
        /// </summary>
        public Task<string> GetTagModeDefault()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'DEFAULTS' AND  Code = 'TAGMODE'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strDefValue = sVal;

                            }
                        }
                    }
                    return strDefValue;
                }
            });
        }

        //Get the ScaleNumSetting
        public Task<string> GetScaleNumSetting()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'CONFIG' AND  Code = 'BARCODEDELIM'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strDefValue = sVal;
                            }
                        }
                    }
                    return strDefValue;
                }
            });
        }

        /// <summary>
        /// Reads Val of the COUNTERS SSNONTAG row under the lock. The last non-empty value read
        /// wins, and string.Empty means the counter row is missing or blank.
        /// </summary>
        public Task<string> GetSSNONTAG()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'COUNTERS' AND  Code = 'SSNONTAG'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strDefValue = sVal;
                            }
                        }
                    }
                    return strDefValue;
                }
            });
        }

        //Change TagModeDefaults
        public Task<bool> UpdateTagDef(string ValNew, string Code)
        {
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    bool val;
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "UPDATE Code set Val = @val WHERE Prefix = 'COUNTERS' AND Code = @code";
                        command.Parameters.Add(new SqliteParameter("@val", ValNew));
                        command.Parameters.Add(new SqliteParameter("@code", Code));
                        val = (command.ExecuteNonQuery() > 0);
                    }
                    return val;
                }
            });
        }

        /// <summary>
        /// Reads Val of the COUNTERS SSTAG row under the lock and returns string.Empty when it is
        /// missing or blank.
        /// </summary>
        public Task<string> GetSSTAG()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'COUNTERS' AND  Code = 'SSTAG'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strDefValue = sVal;
                            }
                        }
                    }
                    return strDefValue;
                }
            });
        }

        /// <summary>
        /// Reads Val of the COUNTERS SCALE row under the lock and returns string.Empty when it is
        /// missing or blank.
        /// </summary>
        public Task<string> GetScaleDef()
        {
            string strDefValue = string.Empty;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'COUNTERS' AND  Code = 'SCALE'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strDefValue = sVal;
                            }
                        }
                    }
                    return strDefValue;
                }
            });
        }

        /// <summary>
        /// Looks up the BDFVolume for a log rule, diameter and length, and returns it as integer
        /// text. The last matching row wins, and string.Empty means no row matched. A stored volume
        /// that is not an integer, such as 12.5, or a NULL volume makes int.Parse throw, and the
        /// returned task faults.
        /// </summary>
        public Task<string> GetPriceBasedOnLogRule(string logRule, string diam, string len)
        {
            string logValue = string.Empty;

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        // diam and len are bound as text and cast in SQL, so "14" compares as the
                        // number 14 against numeric columns. Text that does not look like a number
                        // casts to 0.
                        command.CommandText = "SELECT BDFVolume FROM LogRule WHERE LogRuleID = @logRule AND DiameterInches = CAST(@diam AS NUMERIC) AND LengthFeet = CAST(@len AS NUMERIC)";
                        command.Parameters.Add(new SqliteParameter("@logRule", logRule));
                        command.Parameters.Add(new SqliteParameter("@diam", diam));
                        command.Parameters.Add(new SqliteParameter("@len", len));
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                int sVal = int.Parse(dr["BDFVolume"].ToString());
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    logValue = sVal.ToString();
                            }
                        }
                    }
                    return logValue;
                }
            });
        }

        /// <summary>
        /// Returns the Price for a species and grade in the price table named by pricing, formatted
        /// with double.ToString. For example, a stored 12.5 gives "12.5". string.Empty means no row
        /// matched, and the last matching row wins.
        /// </summary>
        public Task<string> GetMarketPrice(string specie, string grade, string pricing)
        {
            string strPriceValue = string.Empty;

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Price FROM PriceTable WHERE PriceTableId = @priceTableId AND Species = @species AND Grade = @grade";
                        command.Parameters.Add(new SqliteParameter("@priceTableId", pricing));
                        command.Parameters.Add(new SqliteParameter("@species", specie));
                        command.Parameters.Add(new SqliteParameter("@grade", grade));
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                double sVal = double.Parse(dr["Price"].ToString());
                                if (!string.IsNullOrEmpty((sVal).ToString()))
                                    strPriceValue = sVal.ToString();
                            }
                        }
                    }
                    return strPriceValue;
                }
            });
        }
        /// <summary>
        /// Returns every TRUCKER row as a (Code, Val) pair in the order read, with no DISTINCT. A
        /// NULL Val becomes "". A NULL Code is DBNull, so the direct string cast throws
        /// InvalidCastException.
        /// </summary>
        public Task<List<KeyValuePair<string, string>>> GetTruckers()
        {
            List<KeyValuePair<string, string>> truckers = new List<KeyValuePair<string, string>>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = 'TRUCKER'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                string code = (string)dr["Code"];
                                truckers.Add(new KeyValuePair<string, string>(code, sVal));
                            }
                        }
                    }
                    return truckers;
                }
            });
        }

        /// <summary>
        /// Reads every row under the SUB-LOC prefix into SubLocValues with all four columns as
        /// text. LoadSubLoc instead finds prefixes by Val = SUBLOCATION.
        /// </summary>
        public Task<List<SubLocValues>> GetSubLocations()
        {
            List<SubLocValues> subLocations = new List<SubLocValues>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = 'SUB-LOC'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                SubLocValues sv = new SubLocValues();
                                sv.Code = dr["Code"].ToString();
                                sv.Prefix = dr["Prefix"].ToString();
                                sv.Val = dr["Val"].ToString();
                                sv.Sequence = dr["Sequence"].ToString();
                                subLocations.Add(sv);
                            }
                        }
                    }
                    return subLocations;
                }
            });
        }

        /// <summary>
        /// Unlike LoadLocation, this keeps duplicate rows and pairs each LOC code with its Val, in
        /// the order read.
        /// </summary>
        public Task<List<KeyValuePair<string, string>>> GetLocations()
        {
            List<KeyValuePair<string, string>> locations = new List<KeyValuePair<string, string>>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = 'LOC'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                string code = (string)dr["Code"];
                                locations.Add(new KeyValuePair<string, string>(code, sVal));
                            }
                        }
                    }
                    return locations;
                }
            });
        }

        /// <summary>
        /// Returns every FT-SHIFT-ID row as a (Code, Val) pair, under the lock and in the order
        /// read.
        /// </summary>
        public Task<List<KeyValuePair<string, string>>> GetShifts()
        {
            List<KeyValuePair<string, string>> locations = new List<KeyValuePair<string, string>>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = 'FT-SHIFT-ID'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                string code = (string)dr["Code"];
                                locations.Add(new KeyValuePair<string, string>(code, sVal));
                            }
                        }
                    }
                    return locations;
                }
            });
        }

        /// <summary>
        /// Returns every FT-PRD-CENTR row as a (Code, Val) pair, under the lock and in the order
        /// read.
        /// </summary>
        public Task<List<KeyValuePair<string, string>>> GetProdCenters()
        {
            List<KeyValuePair<string, string>> locations = new List<KeyValuePair<string, string>>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = 'FT-PRD-CENTR'";
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string sVal = dr["Val"].ToString();
                                string code = (string)dr["Code"];
                                locations.Add(new KeyValuePair<string, string>(code, sVal));
                            }
                        }
                    }
                    return locations;
                }
            });
        }

        /// <summary>
        /// Returns every row for one prefix and code pair as SubLocValues. There is no DISTINCT, so
        /// duplicate rows appear more than once, and an empty collection means no match.
        /// </summary>
        public Task<ObservableCollection<SubLocValues>> GetFromCode(string prefix, string code)
        {
            ObservableCollection<SubLocValues> result = new ObservableCollection<SubLocValues>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code WHERE Prefix = @prefix AND  Code = @code";
                        command.Parameters.Add(new SqliteParameter("@prefix", prefix));
                        command.Parameters.Add(new SqliteParameter("@code", code));
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                SubLocValues sv = new SubLocValues();
                                sv.Code = dr["Code"].ToString();
                                sv.Prefix = dr["Prefix"].ToString();
                                sv.Val = dr["Val"].ToString();
                                sv.Sequence = dr["Sequence"].ToString();
                                result.Add(sv);
                            }
                        }
                    }
                    return result;
                }
            });
        }

        public Task<string> GetQuickCompleteTransferConfig()
        {
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        // ExecuteScalar returns the first column of the first row. TRIM and UPPER
                        // on Code let " quick complete transfer " match. With no row the result is
                        // null, which becomes "NO". A NULL Val gives "" instead.
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'CONFIG' AND TRIM(UPPER(Code)) = 'QUICK COMPLETE TRANSFER'";
                        return command.ExecuteScalar()?.ToString() ?? "NO";
                    }
                }
            });
        }

        public Task<string> GetQuickCompleteShipConfig()
        {
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        // Same lookup as the transfer setting but for QUICK COMPLETE SHIP. A
                        // missing row gives "NO", and a NULL Val gives "".
                        command.CommandText = "SELECT Val FROM Code WHERE Prefix = 'CONFIG' AND trim(upper(Code)) = 'QUICK COMPLETE SHIP'";
                        return command.ExecuteScalar()?.ToString() ?? "NO";
                    }
                }
            });
        }

        /// <summary>
        /// Returns a list of codes who match the passed parameters. 
        /// Queries the Code Table in the DB. Returns a list 
        /// of all Codes in the table if all paramters are not passed through.
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="code"></param>
        /// <param name="val"></param>
        /// <param name="sequence"></param>
        /// <returns>List which has a record for every row queried</returns>
        public Task<List<CodeValue>> GetFromCodesMaster(string prefix = "", string code = "",
            string val = "", string sequence = "")
        {
            // Each non-empty argument contributes one "Column=@param" fragment, and the fragments
            // are joined with AND. For example, prefix "LOC" with val "X" gives "SELECT * FROM
            // Code  Where  Prefix=@prefix AND  Val=@val". Because an empty argument means no
            // filter, this method cannot search for rows whose column is an empty string.
            List<CodeValue> values = new List<CodeValue>();

            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    //This will build the query on Code Table with the given parameters
                    string query_params = ((!string.IsNullOrEmpty(code)) || (!string.IsNullOrEmpty(prefix))
                        || (!string.IsNullOrEmpty(val)) || (!string.IsNullOrEmpty(sequence))) ? " Where " : "";

                    List<string> codelist = new List<string> { };
                    string codePrefix = (string.IsNullOrEmpty(prefix) ? "" : " Prefix=@prefix");
                    codelist.Add(codePrefix);
                    string codeCode = (string.IsNullOrEmpty(code) ? "" : " Code=@code");
                    codelist.Add(codeCode);
                    string codeVal = (string.IsNullOrEmpty(val) ? "" : " Val=@val");
                    codelist.Add(codeVal);
                    string codeSequence = (string.IsNullOrEmpty(sequence) ? "" : " Sequence=@sequence");
                    codelist.Add(codeSequence);
                    // Empty fragments are dropped so that no stray AND is left between the
                    // conditions.
                    var notNull = codelist.Where(w => !string.IsNullOrEmpty(w)).ToList();

                    // The fragments are fixed text that contains no '|', so the Replace changes
                    // only the separators. The caller's values never enter the SQL text.
                    string united = string.Join('|', notNull);
                    united = united.Replace("|", " AND ");

                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM Code " + query_params + united;
                        // Parameters are added only for the non-empty arguments, which keeps them
                        // in step with the placeholders built above.
                        if (!string.IsNullOrEmpty(prefix))
                            command.Parameters.Add(new SqliteParameter("@prefix", prefix));
                        if (!string.IsNullOrEmpty(code))
                            command.Parameters.Add(new SqliteParameter("@code", code));
                        if (!string.IsNullOrEmpty(val))
                            command.Parameters.Add(new SqliteParameter("@val", val));
                        if (!string.IsNullOrEmpty(sequence))
                            command.Parameters.Add(new SqliteParameter("@sequence", sequence));
                        using (SqliteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                CodeValue sv = new CodeValue();
                                sv.Code = dr["Code"].ToString();
                                sv.Prefix = dr["Prefix"].ToString();
                                sv.Val = dr["Val"].ToString();
                                sv.Sequence = dr["Sequence"].ToString();
                                values.Add(sv);
                            }
                        }
                    }
                    return values;
                }
            });
        }

        /// <summary>
        /// Overwrites both Val and Sequence of the row keyed by prefix and code. Omitted or null
        /// values become "", so a call with only prefix and code blanks both columns. It returns
        /// the number of rows changed, which is 0 when no such row exists, because nothing is
        /// inserted.
        /// </summary>
        public Task<int> UpdateCodesMaster(string prefix, string code,
            string val = "", string sequence = "")
        {
            int retVal = 0;
            return Task.Run(() =>
            {
                lock (collisionLock)
                {
                    using (SqliteCommand command = LocalData.Connection.CreateCommand())
                    {
                        command.CommandText = "UPDATE Code set Val = @val, Sequence=@sequence WHERE Prefix = @prefix" +
                            " AND Code = @code";
                        command.Parameters.Add(new SqliteParameter("@val", val ?? string.Empty));
                        command.Parameters.Add(new SqliteParameter("@sequence", sequence ?? string.Empty));
                        command.Parameters.Add(new SqliteParameter("@prefix", prefix));
                        command.Parameters.Add(new SqliteParameter("@code", code));
                        retVal = command.ExecuteNonQuery();
                    }
                    return retVal;
                }
            });
        }
    }
}
