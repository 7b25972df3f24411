/*
 * Keeps a local table of scanned tags and their six category values in sync with the picking
 * screens, on top of the ILocalBase SQL service resolved in the constructor. Rows move through a
 * status cycle: insert and update write them as 'W', UpdateExportXML flips every 'W' row to 'S',
 * and DeleteAllTagCategories removes the 'S' rows. Writes are built as SQL text, and each string
 * value passes through EscapeSql first. The constructor loads the table into TagCategoriesList,
 * and GetLastTag reloads it to find the newest scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Common.ORM;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.ViewModel;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Bindable view model; the writers return the row count from ExecuteSQL, or 0 when the
    /// ValidateRow gate is false.
    /// </summary>
    public class BatchTagCategoriesViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain list copy of the last load, kept next to the observable collection built from it.
        /// </summary>
        List<TagCategories> tagCatCountList;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        public ILocalBase LocalDB { get; set; }
        public ObservableCollection<TagCategories> TagCategoriesList { get; set; }
        public TagCategories TagCategoriesItem { get; set; }
        List<TagCategories> TagCatCountList
        {
            get { return tagCatCountList; }
            // Assigns only when a different list reference arrives.
            set { if (tagCatCountList != value) tagCatCountList = value; }
        }

        /// <summary>
        /// Loading here blocks the calling thread until the query finishes, because
        /// LoadTagCategoriesList waits on Result.
        /// </summary>
        public BatchTagCategoriesViewModel()
        {
            LocalDB = DependencyService.Get<ILocalBase>();
            LoadTagCategoriesList();
        }

        /// <summary>
        /// ScanTime is set from DateTime.Now.Ticks, so it both orders rows by scan and acts as the
        /// key that update and delete match on.
        /// </summary>
        internal Task<int> InsertTagCategories(QueryTagCategoriesConfigViewModel modelTagCategories, String codeMaster, String tagCategories)
        {
            return Task.Run(async () =>
            {
                // The write runs on a pool thread and only after ValidateRow completes.
                if (await ValidateRow())
                {
                    string sql = $@"INSERT INTO TagCategories (ScanTime,ProType,TagNum,TagCat1,TagCat2,TagCat3,TagCat4,TagCat5,TagCat6,Status,LabelTagCat1,LabelTagCat2,LabelTagCat3,LabelTagCat4,LabelTagCat5,LabelTagCat6)"
                                 + $@"Values ({DateTime.Now.Ticks},'{EscapeSql(codeMaster)}','{EscapeSql(tagCategories)}','{EscapeSql(modelTagCategories.Cat1Value)}','{EscapeSql(modelTagCategories.Cat2Value)}','{EscapeSql(modelTagCategories.Cat3Value)}','{EscapeSql(modelTagCategories.Cat4Value)}'"
                                 + $@",'{EscapeSql(modelTagCategories.Cat5Value)}','{EscapeSql(modelTagCategories.Cat6Value)}','W','{EscapeSql(modelTagCategories.LabelNameCat1)}','{EscapeSql(modelTagCategories.LabelNameCat2)}'"
                                 + $@",'{EscapeSql(modelTagCategories.LabelNameCat3)}','{EscapeSql(modelTagCategories.LabelNameCat4)}','{EscapeSql(modelTagCategories.LabelNameCat5)}','{EscapeSql(modelTagCategories.LabelNameCat6)}');";
                    return LocalDB.ExecuteSQL(ConstantsDB.TABLE_PICKING, sql);
                }
                else return 0;
            });
        }

        /// <summary>
        /// Deletes only the row whose product type and scan time both match, so one tag scanned
        /// twice keeps its other scans.
        /// </summary>
        internal Task<int> DeleteTagCategories(string codeMaster,long scanTime)
        {
            return Task.Run(async () =>
            {
                if (await ValidateRow())
                {
                    string sql = $@"DELETE from {ConstantsDB.TABLETAGCATEGORIES} WHERE {ConstantsDB.TABLETAGCATEGORIES_PROTYPE} = '{EscapeSql(codeMaster)}' AND {ConstantsDB.TABLETAGCATEGORIES_SCANTIME} = '{scanTime}'";
                    return LocalDB.ExecuteSQL(ConstantsDB.TABLE_PICKING, sql);
                }
                else return 0;
            });
        }

        /// <summary>
        /// Removes only rows already marked 'S' by UpdateExportXML; rows still at 'W' stay in the
        /// table.
        /// </summary>
        internal Task<int> DeleteAllTagCategories()
        {
            return Task.Run(async () =>
            {
                if (await ValidateRow())
                {
                    var sql = @"DELETE from TagCategories WHERE Status = 'S'";
                    var result = LocalDB.ExecuteSQL(ConstantsDB.TABLE_PICKING, sql);
                    return result;
                }
                return 0;
            });
        }

        /// <summary>
        /// Matches the row by scan time alone and overwrites every column except ScanTime.
        /// </summary>
        internal Task<int> UpdateTagCategories(QueryTagCategoriesConfigViewModel modelTagCategories, string codeMaster,string tagScan, long scanTime)
        {
            return Task.Run(async () =>
            {
                if (await ValidateRow())
                {
                    string sql = @"UPDATE TagCategories SET ProType = '" + EscapeSql(codeMaster) + "', TagNum = '" + EscapeSql(tagScan) + "', TagCat1 = '" + EscapeSql(modelTagCategories.Cat1Value)
                    + "',TagCat2 = '" + EscapeSql(modelTagCategories.Cat2Value) + "',TagCat3 = '" + EscapeSql(modelTagCategories.Cat3Value) + "',TagCat4 = '" + EscapeSql(modelTagCategories.Cat4Value)
                    + "',TagCat5 = '" + EscapeSql(modelTagCategories.Cat5Value) + "',TagCat6 = '" + EscapeSql(modelTagCategories.Cat6Value) + "',LabelTagCat1 = '" + EscapeSql(modelTagCategories.LabelNameCat1)
                    + "',LabelTagCat2 = '" + EscapeSql(modelTagCategories.LabelNameCat2) + "',LabelTagCat3 = '" + EscapeSql(modelTagCategories.LabelNameCat3) + "',LabelTagCat4 = '" + EscapeSql(modelTagCategories.LabelNameCat4)
                    + "',LabelTagCat5 = '" + EscapeSql(modelTagCategories.LabelNameCat5) + "',LabelTagCat6 = '" + EscapeSql(modelTagCategories.LabelNameCat6) + "',Status = 'W' "+ $"WHERE {ConstantsDB.TABLETAGCATEGORIES_SCANTIME} = {scanTime};";

                    return LocalDB.ExecuteSQL(ConstantsDB.TABLE_PICKING, sql);
                }
                else return 0;
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, unlike the Task-based writers.
        /// </summary>
        internal int UpdateExportXML()
        {
            var sql = @"UPDATE TagCategories SET Status = 'S' WHERE Status = 'W';";
            return LocalDB.ExecuteSQL(ConstantsDB.TABLE_PICKING, sql);
        }

        /// <summary>
        /// Awaits a full-table read and then returns the exist flag, which starts as true.
        /// </summary>
        public async Task<bool> ValidateRow()
        {
            bool exist = true;
            var result = await LocalDB.ExecuteQueryAsync<TagCategories>(ConstantsDB.TABLE_PICKING, "SELECT * FROM TagCategories");
            return exist;
        }

        /// <summary>
        /// Newest scans come first because of the DESC sort, and Result blocks until the async
        /// query returns.
        /// </summary>
        private void LoadTagCategoriesList()
        {
            var sql = @"SELECT * FROM TagCategories ORDER BY ScanTime DESC";
            var result = LocalDB.ExecuteQueryAsync<TagCategories>(ConstantsDB.TABLE_PICKING, sql);
            TagCatCountList = result.Result != null ? result.Result.ToList() : null;
            TagCategoriesList = new ObservableCollection<TagCategories>(TagCatCountList);
        }

        /// <summary>
        /// Upper-casing both the column and the argument makes the match case-insensitive, so
        /// "ab12" finds a row stored as "AB12". A null tag becomes null after ToUpper and
        /// EscapeSql, and that null adds nothing to the concatenated SQL.
        /// </summary>
        internal async Task<bool> ValidateTagCategoriesList(String numberTag)
        {
            bool exist = false;
            // Yielding lets the caller continue before the blocking scalar query runs.
            await Task.Yield();
            var result = LocalDB.ExecuteScalar<int>(ConstantsDB.TABLE_PICKING, @"SELECT COUNT(1) FROM TagCategories WHERE upper(TagNum) ='" + EscapeSql(numberTag?.ToUpper()) + "'");
            exist = result > 0;
            return exist;
        }

        /// <summary>
        /// Stores the match in TagCategoriesItem as well as returning it, and gives null when no
        /// row has this tag.
        /// </summary>
        internal async Task<TagCategories> GetLastItemTagCategories(String numberTag)
        {
            var result = await LocalDB.ExecuteQueryAsync<TagCategories>(ConstantsDB.TABLE_PICKING, @"SELECT * FROM TagCategories ");
            result = await LocalDB.ExecuteQueryAsync<TagCategories>(ConstantsDB.TABLE_PICKING, "SELECT * FROM TagCategories WHERE upper(TagNum) ='" + EscapeSql(numberTag?.ToUpper()) + "' LIMIT 1");
            TagCategoriesItem = result != null ? result.FirstOrDefault() : null;
            return TagCategoriesItem;
        }

        /// <summary>
        /// Reads rows with the given status and copies them into TagCategoriesList objects, so a
        /// call with "W" returns the scans not yet exported.
        /// </summary>
        internal async Task<List<TagCategoriesList>> GetItemsTagCategoriesForStatus(String statusTag)
        {
            var result = await LocalDB.ExecuteQueryAsync<TagCategories>(ConstantsDB.TABLE_PICKING, "SELECT ProType,TagNum,TagCat1,TagCat2,TagCat3,TagCat4,TagCat5,TagCat6 FROM TagCategories WHERE Status ='" + EscapeSql(statusTag) + "'");
            List<TagCategories> itemListTagCategories = result != null ? result.ToList() : null;
            List<TagCategoriesList> tagCategoriesList = new List<TagCategoriesList>();

            // Each category value is normalised through ValidateDefaultSame on the way in.
            for (int i = 0; i < itemListTagCategories.Count; i++)
            {
                tagCategoriesList.Add(new TagCategoriesList
                {
                    TagNum = itemListTagCategories[i].TagNum,
                    TagCat1 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat1),
                    TagCat2 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat2),
                    TagCat3 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat3),
                    TagCat4 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat4),
                    TagCat5 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat5),
                    TagCat6 = ValidateDefaultSame(itemListTagCategories[i]?.TagCat6)
                });
            }
            return tagCategoriesList;
        }

        /// <summary>
        /// Reloads from the database first, so the result includes writes made since construction.
        /// </summary>
        internal async Task<string> GetLastTag()
        {
            await Task.Yield();
            LoadTagCategoriesList();

            // Sorting ascending and taking the last item gives the row with the largest ScanTime,
            // i.e. the most recent scan.
            TagCategories twt = TagCategoriesList?.OrderBy(t => t.ScanTime)?.LastOrDefault();
            string tag = "";

            // With no rows, or a null or empty TagNum on the newest row, the method returns an
            // empty string rather than null.
            if (!string.IsNullOrEmpty(twt?.TagNum))
            {
                tag = twt.TagNum;
            }

            return tag;
        }

        /// <summary>
        /// Turns the exact four-character value "Same" into "(Same)". A longer value such as
        /// "Samey" and the lowercase "same" pass through unchanged, because of the length check and
        /// the case-sensitive Contains.
        /// </summary>
        private string ValidateDefaultSame(string catValue)
        {
            if (!string.IsNullOrEmpty(catValue) && catValue.Length == 4)
            {
                if (catValue.Contains("Same"))
                {
                    catValue = "(Same)";
                }
            }
            return catValue;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL literal: "O'Brien" becomes
        /// "O''Brien". A null input returns null.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
    }
}
