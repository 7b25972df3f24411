/*
 * Tests of the offline Tag Categories batch module. Each test starts a fresh PickingDevice, stores
 * the codes it needs in the device's Code table and opens the offline menu. It then drives screens
 * through text commands to Device.Run and checks the screen text each command returns. Some tests
 * insert TagCategories rows directly through ILocalBase. Exports are checked by reading the XML
 * file that Send leaves under the Downloads DropBox folder.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    /// <summary>
    /// The "device" collection disables parallel runs, because these tests share the running
    /// application, its local database connection and DependencyService.
    /// </summary>
    [Collection("device")]
    public class BatchTagCategoriesJobTests
    {
        // Offline the stored licence flag stays unset, so the offline menu is pushed as LogonScreen's Offline button pushes it.
        static string OpenOfflineMenu(PickingDevice app) => BatchJobsTests.Open(app, () => new BatchMainMenu());

        static Page CurrentPage() => BatchJobsTests.CurrentPage();

        // Product type LUM, the default, whose first category (Grade Stamp) offers these choices.
        static void LumberGradeStamps(params string[] choices)
        {
            // Registers LUM as a product type and, on the next line, makes it the default type.
            PickingDevice.SetCode("PRO-TYPE", "LUM", "Lumber");
            PickingDevice.SetCode("DEFAULTS", "PROTYPE", "LUM");
            // The label's fourth value names the prefix under which the loop below stores the
            // category's choices.
            PickingDevice.SetCode("LUM", "LABEL1", "Grade Stamp", "GRADESTAMP");
            foreach (var choice in choices) PickingDevice.SetCode("GRADESTAMP", choice, "", "");
        }

        // A tag's categories entered on the offline form are listed, Send writes them to an XML file in Downloads, Purge drops them.
        [Fact]
        public void TagCategoryIsStoredAndExportedAsXml()
        {
            using var app = new PickingDevice();
            // With SENDFILEWEB set to NO, the test expects Send to leave its export as a file in
            // the DropBox folder read below.
            PickingDevice.SetCode("CONFIG", "SENDFILEWEB", "NO");
            LumberGradeStamps("KD-HT", "HT");
            OpenOfflineMenu(app);
            app.Device.Run("tap TagCategories");
            app.Device.Run("tap [fa-add] Add");
            app.Device.Run("type codeMaster LUM");
            app.Device.Run("type cboCat1 HT");
            // Typing the tag number is the step that saves the entry, so the saved message comes
            // back from it.
            Assert.Contains("1 item was saved", app.Device.Run("type entrySearchValue 100234"));
            Assert.Contains("[0] Tag#: | 100234 | ST: | W | Type: | LUM | Cat1: | HT", app.Device.Run("back"));

            Assert.Contains("Send this Tag Categories?", app.Device.Run("tap [fa-send] Send"));
            Assert.Contains("Export file(s) successfully created in", app.Device.Run("answer Yes"));
            // Single throws if the folder holds no XML file or several, so the test depends on a
            // single export being written.
            var file = Directory.GetFiles(Path.Combine(BatchJobsTests.Downloads(app), "DropBox"), "*.xml").Single();
            // Expected name: TC_, then 14 digits, then two groups of six digits.
            Assert.Matches(@"^TC_\d{14}_\d{6}_\d{6}\.xml$", Path.GetFileName(file));
            var xml = File.ReadAllText(file);
            // The expected text also fixes the CRLF line breaks and two-space indentation of the
            // export.
            Assert.Contains("<TagCategoriesList>\r\n  <TagNum>100234</TagNum>\r\n  <TagCat1>HT</TagCat1>", xml);
            Assert.StartsWith("<?xml version=\"1.0\"?>", xml);

            app.Device.Run("tap [fa-minus] Purge");
            // Purge is confirmed, and the list it returns must no longer show the tag.
            Assert.DoesNotContain("100234", app.Device.Run("answer Yes"));
        }

        // A category value holding an ampersand is exported as XML the receiver can read back.
        [Fact]
        public void ACategoryWithAnAmpersandIsExportedAsReadableXml()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("CONFIG", "SENDFILEWEB", "NO");
            OpenOfflineMenu(app);
            // The row is written straight to the table with status W, the status the form's rows
            // show, so the value never passes through the form.
            DependencyService.Get<Brironix.LumberTrack.Common.Interfaces.ILocalBase>().ExecuteSQL(Brironix.LumberTrack.Picking.App.LOCAL_DATABASE_NAME,
                "INSERT INTO TagCategories(TagNum, ProType, TagCat1, Status) VALUES('100401', 'LUM', 'S&B', 'W')");
            app.Device.Run("tap TagCategories");
            app.Device.Run("tap [fa-send] Send");
            Assert.Contains("Export file(s) successfully created in", app.Device.Run("answer Yes"));
            var file = Directory.GetFiles(Path.Combine(BatchJobsTests.Downloads(app), "DropBox"), "*.xml").Single();
            // XDocument.Load throws on an unescaped ampersand, so reading back exactly S&B shows
            // the value was escaped on export.
            Assert.Equal("S&B", System.Xml.Linq.XDocument.Load(file).Descendants("TagCat1").Single().Value);
        }

        // A category the new product type shows as text is saved with that text, not with the previous type's choice.
        [Fact]
        public void AfterSwitchingTheTypeAHiddenChoiceIsNotSaved()
        {
            using var app = new PickingDevice();
            LumberGradeStamps("KD-HT");
            PickingDevice.SetCode("PRO-TYPE", "TIM", "Timber");
            PickingDevice.SetCode("TIM", "LABEL1", "Grade Stamp", "TIMSTAMP");
            OpenOfflineMenu(app);
            app.Device.Run("tap TagCategories");
            app.Device.Run("tap [fa-add] Add");
            app.Device.Run("type codeMaster LUM");
            app.Device.Run("type cboCat1 KD-HT");
            // TIMSTAMP has no choice rows, so switching to TIM turns category 1 into a text entry
            // holding "Same".
            Assert.Contains("Entry: \"Same\"", app.Device.Run("type codeMaster TIM"));
            // In this state the tag number goes into customEntry rather than entrySearchValue.
            Assert.Contains("1 item was saved", app.Device.Run("type customEntry 100235"));
            Assert.Contains("[0] Tag#: | 100235 | ST: | W | Type: | TIM | Cat1: | Same |", app.Device.Run("back"));
        }

        // A stored tag whose choice has since left the codes loads with no choice for that category, instead of failing.
        [Fact]
        public void ATagWhoseChoiceWasRemovedFromTheCodesStillLoads()
        {
            using var app = new PickingDevice();
            LumberGradeStamps("HT", "KD-OLD");
            OpenOfflineMenu(app);
            app.Device.Run("tap TagCategories");
            app.Device.Run("tap [fa-add] Add");
            // No type is typed, so the form relies on LUM being the default from DEFAULTS/PROTYPE.
            app.Device.Run("type cboCat1 KD-OLD");
            Assert.Contains("1 item was saved", app.Device.Run("type entrySearchValue 100236"));
            app.Device.Run("back");
            // The choice is removed through the same connection SetCode writes with, leaving the
            // stored tag pointing at a missing code.
            using (var cmd = Brironix.LumberTrack.Common.Android.Data.LocalData.Connection.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM Code WHERE Prefix = 'GRADESTAMP' AND Code = 'KD-OLD'";
                cmd.ExecuteNonQuery();
            }
            app.Device.Run("tap [fa-add] Add");
            // Typing the stored tag's number loads it into a new form, and the only check is that
            // no error is shown.
            var page = app.Device.Run("type entrySearchValue 100236");
            Assert.DoesNotContain("error:", page);
        }

        // A row's "Send All" exports every stored tag's categories without asking, and locks the list.
        [Fact]
        public void SendAllFromARowExportsEveryTag()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("CONFIG", "SENDFILEWEB", "NO");
            OpenOfflineMenu(app);
            // Two tags with status W are inserted through a parameterised statement, one per tag
            // number.
            foreach (var tag in new[] { "100301", "100302" })
                DependencyService.Get<Brironix.LumberTrack.Common.Interfaces.ILocalBase>().ExecuteSQL(Brironix.LumberTrack.Picking.App.LOCAL_DATABASE_NAME,
                    "INSERT INTO TagCategories(TagNum, ProType, TagCat1, Status) VALUES(?, 'LUM', 'HT', 'W')", tag);
            app.Device.Run("tap TagCategories");
            // Selecting the first row opens its action prompt, and the answer below must match the
            // option text exactly as the app spells it.
            app.Device.Run("select 0 0");
            Assert.Contains("Export file(s) successfully created in", app.Device.Run("answer Send All WIP Transactons"));
            // This search covers subfolders too, yet it still requires exactly one file holding
            // both tags.
            var xml = File.ReadAllText(Directory.GetFiles(Path.Combine(BatchJobsTests.Downloads(app), "DropBox"), "*.xml", SearchOption.AllDirectories).Single());
            Assert.Contains("<TagNum>100301</TagNum>", xml);
            Assert.Contains("<TagNum>100302</TagNum>", xml);
            Assert.False(PickingDevice.All(CurrentPage()).OfType<ListView>().Single().IsEnabled);
        }

        // Each button of the offline menu opens its batch module.
        [Fact]
        public void OfflineMenuOpensEachBatchModule()
        {
            using var app = new PickingDevice();
            OpenOfflineMenu(app);
            // Each pair holds a menu button's text and the page type it must open.
            foreach (var (button, page) in new[] { ("Consumption", typeof(BatchListConsumption)), ("Shipping", typeof(BatchShipping)),
                ("TagCategories", typeof(BatchTagCategories)), ("PhysCount", typeof(BatchPhysicalCount)) })
            {
                app.Device.Run("tap " + button);
                Assert.IsType(page, CurrentPage());
                // Going back before the next button keeps each tap starting from the menu.
                app.Device.Run("back");
                Assert.IsType<BatchMainMenu>(CurrentPage());
            }
        }
    }
}
