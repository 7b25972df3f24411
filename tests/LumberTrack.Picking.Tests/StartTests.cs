/*
 * Checks two start-up paths of the picking app. A fresh start lands on the sign-in page with its
 * side menu and About page, and a start against a local database rolled back to an older version
 * must upgrade it. The second test edits the database through LocalData and restarts the app on a
 * worker task with a 60-second limit. It then expects the upgrade message, the newer version
 * number and the restored code row.
 */
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnTheSignInPageWithItsSideMenu()
        {
            using var app = new PickingDevice();
            Assert.Contains("(LogonScreen)", app.FirstScreen);
            Assert.Contains("(Username)", app.FirstScreen);
            Assert.Contains("(Password)", app.FirstScreen);
            Assert.Contains("logonButton [Sign In]", app.FirstScreen);
            var menu = app.Device.Run("menu");
            Assert.Contains("[0] Connection Setup", menu);
            Assert.Contains("[3] About", menu);
            // The menu is indexed from 0, so index 3 opens About.
            var about = app.Device.Run("select listView 3");
            Assert.Contains("version: 10.9.1", about);
        }

        [Fact]
        public void AnOlderDatabaseIsUpgradedAndTheAppStartsWithTheUpgradeMessage()
        {
            using var app = new PickingDevice();
            // A 10.9.0 database, as the app left it before its code table had CONFIG/PREPRINTED.
            Brironix.LumberTrack.Common.Android.Data.LocalData.ExecSQL("DELETE FROM Code WHERE Prefix = 'CONFIG' AND Code = 'PREPRINTED'");
            Brironix.LumberTrack.Common.Android.Data.LocalData.ExecSQL("UPDATE Version SET Version = '10.9.0' WHERE IsCurrent = '1'");
            // The start runs on a worker task so that a start that hangs fails on the timeout
            // below instead of blocking the test run.
            var start = System.Threading.Tasks.Task.Run(() => app.Device.Start(System.IO.Path.Combine(PickingDevice.Root, "011_BrironixLumberTrack"), app.Folder));
            Assert.True(start.Wait(System.TimeSpan.FromSeconds(60)), "the app did not finish starting");
            Assert.Contains("The current handheld database has been upgraded", start.Result);
            // The upgrade message is a dialog that must be answered before the sign-in page
            // appears.
            var signIn = app.Device.Run("answer OK");
            Assert.Contains("(LogonScreen)", signIn);
            Assert.Equal("10.9.1", Brironix.LumberTrack.Common.Android.Data.LocalData.GetField("SELECT Version FROM Version WHERE IsCurrent = '1'").ToString());
            // A count of exactly 1 shows the upgrade re-added the row once and did not duplicate
            // it.
            Assert.Equal("1", Brironix.LumberTrack.Common.Android.Data.LocalData.GetField("SELECT COUNT(*) FROM Code WHERE Prefix = 'CONFIG' AND Code = 'PREPRINTED'").ToString());
        }
    }
}
