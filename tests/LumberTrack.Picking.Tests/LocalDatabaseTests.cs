/*
 * Exercises AbstractLocalDatabase's table and row operations on a real SQLite file in a temporary
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Brironix.LumberTrack.Common.Abstract;
using Brironix.LumberTrack.Common.ORM;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    public class LocalDatabaseTests
    {
        // The batch store as the device keeps it, in a temporary folder.
        class TempLocalDatabase : AbstractLocalDatabase<SQLitePlatformAndroidN>
        {
            public readonly string Folder = Directory.CreateTempSubdirectory("ltp").FullName;
            protected override string FolderPath => Folder;
            public override bool Exists<T>(string qry, string databaseName) => false;
        }

        [Fact]
        public void BatchTagCategoriesAreStoredChangedAndRemovedInTheDatabaseFile()
        {
            var db = new TempLocalDatabase { LocalDatabaseName = "LumberTrackPicking.db" };
            try
            {
                db.EnsureTableExists<TagCategories>();
                // The second call checks that ensuring a table that already exists does not fail.
                db.EnsureTableExists<TagCategories>();
                Assert.True(db.TableExists<TagCategories>("LumberTrackPicking.db", "TagCategories"));

                db.Insert("LumberTrackPicking.db", new TagCategories { ScanTime = 1, TagNum = "T1", TagCat1 = "A" });
                Assert.Equal(2, db.InsertAll("LumberTrackPicking.db", new[] { new TagCategories { ScanTime = 2, TagNum = "T2" }, new TagCategories { ScanTime = 3, TagNum = "T3" } }));
                // Update and DeleteObject find rows by ScanTime. Updating ScanTime 1 changes T1's
                // category to B, and deleting key 2 removes T2, leaving T1 and T3.
                db.Update("LumberTrackPicking.db", new TagCategories { ScanTime = 1, TagNum = "T1", TagCat1 = "B" });
                db.DeleteObject<TagCategories>("LumberTrackPicking.db", 2L);

                var rows = db.GetAllRows<TagCategories>("LumberTrackPicking.db").OrderBy(r => r.ScanTime).ToList();
                Assert.Equal(new[] { "T1", "T3" }, rows.Select(r => r.TagNum));
                Assert.Equal("B", rows[0].TagCat1);
                Assert.True(db.DoesExist<TagCategories>("LumberTrackPicking.db", 3L));
                // ExecuteSQL returns the number of rows changed: 1, since only T3 matches.
                Assert.Equal(1, db.ExecuteSQL("LumberTrackPicking.db", "UPDATE TagCategories SET Status = ? WHERE TagNum = ?", "SENT", "T3"));
                Assert.Equal(1, db.ExecuteScalar<int>("LumberTrackPicking.db", "SELECT COUNT(*) FROM TagCategories WHERE Status = ?", "SENT"));
                // DeleteAll returns the count removed: the two rows T1 and T3.
                Assert.Equal(2, db.DeleteAll<TagCategories>("LumberTrackPicking.db"));
                Assert.True(File.Exists(Path.Combine(db.Folder, "LumberTrackPicking.db")));
            }
            finally
            {
                // Runs even when an assertion fails, so the temp folder with the database file is
                // always removed.
                Directory.Delete(db.Folder, true);
            }
        }
    }
}
