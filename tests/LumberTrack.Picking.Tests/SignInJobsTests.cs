/*
 * Covers sign-in, sign-out, connection setup, preferences, settings and the codes master of the
 * picking app, with no shipment involved. Each test starts a new PickingDevice. PointAtServer sets
 * the stored URLs when a test must reach the server without signing in. Results are read from the
 * app's static state (App and DeviceHost), from the local Code table through Code, and from the
 * server over HTTP.
 */
using System;
using System.Linq;
using Android;
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    /// <summary>
    /// Part of the non-parallel device collection, since these tests read and set the process-wide
    /// Application.Current.
    /// </summary>
    [Collection("device")]
    public class SignInJobsTests
    {
        /// <summary>
        /// The running app, cast to the picking App so tests can read its URLs, licence flag,
        /// session and properties.
        /// </summary>
        static App App => (App)Xamarin.Forms.Application.Current;

        // Points the app at the server as Connection Setup stores it, without signing in.
        static void PointAtServer(PickingDevice app) { App.Url = app.Url; App.UrlAlternative = app.MobileServiceUrl; }

        // Session and Codes Master logon are process-wide singletons; a new app process starts without either.
        static PickingDevice Start() => new PickingDevice();

        // A dialog left open keeps its page's handler waiting on the device's main thread after the test.
        static void CloseDialogs(PickingDevice app) { for (int i = 0; i < 5 && DeviceHost.Dialogs.Count > 0; i++) app.Device.Run("back"); }

        /// <summary>
        /// Reads the Val of one Code row from the local database and returns it as text. The tests
        /// expect null once the row is gone.
        /// </summary>
        static string Code(string prefix, string code) => LocalData.GetField($"SELECT Val FROM Code WHERE Prefix = '{prefix}' AND Code = '{code}'")?.ToString();

        static string OpenCodesMaster(PickingDevice app)
        {
            app.Device.Run("menu");
            app.Device.Run("select listView Settings");
            // Settings guards the codes master with the CONFIG PASSWORD code, so the stored value
            // is read and typed in.
            app.Device.Run("type passText " + Code("CONFIG", "PASSWORD"));
            return app.Device.Run("tap CodesMaster");
        }

        // A tap opens the code's row; then its pencil (TagEdit) or trash (TagTrash) button.
        static string RowButton(PickingDevice app, string code, string button)
        {
            app.Device.Run("select grdGrid " + code);
            return app.Device.Run("tap " + button);
        }

        [Fact]
        public void LogOnIsRefusedByTheLicenceCheckAndBehindItTheSessionIsFilled()
        {
            using var app = Start();
            PointAtServer(app);
            app.Device.Run("type Username admin");
            // Logon reaches the server but is refused by its licence count, and the licence flag
            // stays false.
            var screen = app.Device.Run("tap logonButton");
            Assert.Contains("You have exceeded the license count.", screen);
            Assert.False(App.IsDeviceLicensed);
            app.Device.Run("answer OK");

            // SignIn then gets past the refused logon to the main screen, and the session it
            // leaves is connected with default location MAIN.
            var main = app.SignIn(() => new MainScreenInventory());
            var session = (Brironix.LumberTrack.Picking.Model.Session)App.Session;
            Assert.True(session.IsConnected);
            Assert.Equal("MAIN", session.DefaultLocation);
            Assert.Contains("(MainScreenInventory)", main);
            Assert.Contains("Shipping", main);
            Assert.Contains("Sign Out", app.Device.Run("menu"));
        }

        [Fact]
        public void WorkOfflineNeedsTheStoredLicenceFlag()
        {
            using var app = Start();
            // Without a MobileService URL, the offline button stops before any licence check.
            Assert.Contains("enter a valid MobileService URL", app.Device.Run("tap workOfflineButton"));
            app.Device.Run("answer OK");
            PointAtServer(app);
            // With both URLs set, the licence check runs and refuses, and the logon screen stays.
            var screen = app.Device.Run("tap workOfflineButton");
            Assert.Contains("You have exceeded the license count.", screen);
            Assert.Contains("(LogonScreen)", screen);
            CloseDialogs(app);
        }

        [Fact]
        public void SignOutLogsOffAtTheServerAndShowsTheSignInPage()
        {
            using var app = Start();
            app.SignIn(() => new AboutDialog());
            app.Device.Run("menu");
            var screen = app.Device.Run("select listView Sign Out");
            Assert.Contains("(LogonScreen)", screen);
            Assert.False(App.Session.IsConnected);
            Assert.Contains("[0] Connection Setup", app.Device.Run("menu"));
            // The server now answers the defaults request with 401, so sign-out also ended the
            // session there.
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, app.Http.GetAsync(app.Url + "web/v1/Users/Defaults").Result.StatusCode);
        }

        [Fact]
        public void ConnectionSetupChecksTheUrlsAndTheLicence()
        {
            using var app = Start();
            app.Device.Run("menu");
            app.Device.Run("select listView Connection Setup");
            app.Device.Run("type url " + app.Url);
            app.Device.Run("type urlAlternative " + app.MobileServiceUrl);
            var screen = app.Device.Run("tap Save");
            // Carriage returns are stripped so that the expected newline-separated dialog text
            // matches whatever line ending the screen uses.
            Assert.Contains("-- dialog: LumberTrack Picking\n  Please, enter a valid URL for offline web services", screen.Replace("\r", ""));
            Assert.False(App.IsDeviceLicensed);
            // The refused save leaves the alternative URL empty and the device unlicensed, even
            // though a URL was typed.
            Assert.Equal("", App.UrlAlternative);
            app.Device.Run("answer OK");
            // An empty alternative URL is refused with the same message.
            app.Device.Run("type urlAlternative ");
            Assert.Contains("Please, enter a valid URL for offline web services", app.Device.Run("tap Save"));
            CloseDialogs(app);
        }

        [Fact]
        public void PreferencesHideMainMenuButtons()
        {
            using var app = Start();
            app.Device.Run("menu");
            app.Device.Run("select listView Preferences");
            app.Device.Run("tap HideMainMenuShippingSwitch");
            // OK on Preferences returns to the logon screen and stores the switch under
            // HideMainMenuShipping in App.Properties.
            var screen = app.Device.Run("tap btnOk");
            Assert.Contains("(LogonScreen)", screen);
            Assert.True((bool)App.Properties["HideMainMenuShipping"]);
            var menu = app.SignIn(() => new MainScreenInventory());
            // With that property set, the main menu built after sign-in hides Shipping but still
            // shows Query.
            Assert.DoesNotContain("Shipping", menu);
            Assert.Contains("Label titleButton: Query", menu);
        }

        [Fact]
        public void CodesMasterAddsEditsAndDeletesLocationCodes()
        {
            using var app = Start();
            Assert.Contains("(CodesMasterForm)", OpenCodesMaster(app));
            app.Device.Run("tap internalPicker");
            // The prefix picker is set to LOC, so new codes go under that prefix.
            app.Device.Run("answer LOC");
            app.Device.Run("tap Add");
            app.Device.Run("type entryCode MAIN");
            app.Device.Run("type entryValue Main yard");
            app.Device.Run("tap okButton");
            // Each change waits for a Yes confirmation, then shows a toast, and the test reads the
            // result back from the local Code table.
            Assert.Contains("toast: Code MAIN has been saved", app.Device.Run("answer Yes"));
            Assert.Equal("Main yard", Code("LOC", "MAIN"));

            RowButton(app, "MAIN", "TagEdit");
            app.Device.Run("type entryValue Main yard 2");
            app.Device.Run("tap okButton");
            Assert.Contains("toast: Code MAIN has been updated", app.Device.Run("answer Yes"));
            Assert.Equal("Main yard 2", Code("LOC", "MAIN"));

            // Delete asks first and then removes the row, so Code returns null afterwards.
            Assert.Contains("Are you sure?", RowButton(app, "MAIN", "TagTrash"));
            Assert.Contains("toast: Code MAIN has been deleted", app.Device.Run("answer Yes"));
            Assert.Null(Code("LOC", "MAIN"));
        }

        [Fact]
        public void PurgeAndRunSeedRunFromTheSettingsPage()
        {
            using var app = Start();
            app.Device.Run("menu");
            app.Device.Run("select listView Settings");
            Assert.Contains("Are you certain you want to purge all exported  data?", app.Device.Run("tap Purge"));
            Assert.Contains("Purge successfully done.", app.Device.Run("answer OK"));
            // The back office puts SEED.SQL in the server's transfer area, as the app's own MobileService client pushes files there.
            PointAtServer(app);
            // The script inserts a SEEDYARD location row and updates the DEFAULTS INVENTORY code.
            new Brironix.LumberTrack.Common.Android.MobileService.MobileService { Url = app.MobileServiceUrl, WebTrackAuthenticationHeaderValue = new Brironix.LumberTrack.Common.Android.MobileService.WebTrackAuthenticationHeader() }
                .PushTransferDataFile("PICKING-SEED", "SEED.SQL", System.Text.Encoding.UTF8.GetBytes("INSERT INTO Code (Prefix, Code, Val, Sequence) VALUES ('LOC', 'SEEDYARD', 'Seed Yard', '1');\r\nUPDATE Code SET Val = 'SEEDED' WHERE Prefix = 'DEFAULTS' AND Code = 'INVENTORY';\r\n"));
            PickingDevice.SetCode("DEFAULTS", "INVENTORY", "X");
            // RunSeed applies the pushed script to the local database, and the inserted location
            // reads back as Seed Yard.
            Assert.Contains("Seed successfully done.", app.Device.Run("tap RunSeed"));
            Assert.Equal("Seed Yard", Code("LOC", "SEEDYARD"));
            Assert.Null(Code("DEFAULTS", "INVENTORY"));
            CloseDialogs(app);
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using var app = Start();
            app.Device.Run("menu");
            Assert.Contains("version: 10.9.1", app.Device.Run("select listView About"));
        }

        [Fact]
        public void PrivacyPolicyOpensItsPage()
        {
            using var app = Start();
            app.SignIn(() => new AboutDialog());
            app.Device.Run("menu");
            app.Device.Run("select listView Privacy Policy");
            // The policy opens as an outside URI, recorded in DeviceHost.OpenedUris, rather than
            // as an app page.
            Assert.Contains("http://www.vendor.example/company/privacy.aspx", DeviceHost.OpenedUris);
        }

        [Fact]
        public void UserProfileSavesTheSignatureAtTheServer()
        {
            using var app = Start();
            app.SignIn(() => new AboutDialog());
            app.Device.Run("menu");
            // User Profile opens with a Save button, and drawing on its pad gives it a signature
            // to save.
            Assert.Contains("saveButton [Save]", app.Device.Run("select listView User Profile"));
            app.Device.Run("sign padView 10,10 60,40 120,20");
            Assert.Contains("Signature successfully saved.", app.Device.Run("tap saveButton"));
            // The first user record holds the signature as base64 PNG data.
            Assert.StartsWith("iVBOR", (string)Newtonsoft.Json.Linq.JArray.Parse(app.Server("store/users"))[0]["signature"]);
            CloseDialogs(app);
        }

        [Fact]
        public void TheCodesMasterPasswordIsCheckedIgnoringCase()
        {
            using var app = Start();
            app.Device.Run("menu");
            app.Device.Run("select listView Settings");
            app.Device.Run("type passText wrong");
            // A wrong password is refused with a dialog that must be closed before the next try.
            Assert.Contains("Invalid password.", app.Device.Run("tap CodesMaster"));
            app.Device.Run("answer OK");
            // The stored password in lower case is accepted, so the comparison ignores case.
            app.Device.Run("type passText " + Code("CONFIG", "PASSWORD").ToLowerInvariant());
            Assert.Contains("(CodesMasterForm)", app.Device.Run("tap CodesMaster"));
            CloseDialogs(app);
        }

        // With no saved default prefix the form opens with no prefix chosen; saving a new code then
        // fails on the missing prefix, not on the picker's empty selection.
        [Fact]
        public void CodesMasterWithNoPrefixChosenRefusesANewCode()
        {
            using var app = Start();
            OpenCodesMaster(app);
            app.Device.Run("tap Add");
            app.Device.Run("type entryCode MAIN");
            app.Device.Run("tap okButton");
            // The prefix picker was left empty, so the insert fails on the null Prefix column, and
            // the error is shown after Yes.
            Assert.Contains("Column 'Prefix' does not allow nulls.", app.Device.Run("answer Yes"));
            Assert.Null(LocalData.GetField("SELECT Prefix FROM Code WHERE Code = 'MAIN'"));
            CloseDialogs(app);
        }

        // A price row saved through the codes service reads back with its override flag.
        [Fact]
        public void PriceTableRowsReadBackWithTheirOverrideFlag()
        {
            using var app = Start();
            // The codes master actions are taken from Xamarin.Forms' DependencyService, as the
            // running app registered them.
            var codes = DependencyService.Get<IDependencyCodesMasterActions>();
            Assert.True(codes.InsertPriceTableValue("PT1", "SPF", "#2", 450.5, true));
            // Result blocks until the lookup finishes, and Assert.Single fails unless exactly one
            // row comes back, then returns that row.
            var row = (Brironix.LumberTrack.Common.ORM.PriceTable)Assert.Single(codes.GetInfoByPriceTableId("PT1").Result);
            Assert.True(row.CanOverride);
            Assert.Equal(450.5, row.Price);
        }

        // Cancel on a new code leaves the form's labels only: its entries and OK/Cancel buttons are hidden again.
        [Fact]
        public void CodesMasterCancelHidesTheCodeForm()
        {
            using var app = Start();
            OpenCodesMaster(app);
            Assert.Contains("okButton", app.Device.Run("tap Add"));
            var screen = app.Device.Run("tap cancelButton");
            Assert.DoesNotContain("okButton", screen);
            Assert.DoesNotContain("entryCode", screen);
            CloseDialogs(app);
        }
    }
}
