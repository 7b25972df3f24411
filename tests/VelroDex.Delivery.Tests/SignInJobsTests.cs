/*
 * Signs the delivery app in and out on a scripted device and checks what sign-in, sign-out,
 * offline work, settings, preferences and connection setup leave behind. The tests read
 * DeliveryApp.Instance, the local database and the test server's store directly. SaveConnection
 * fills in both address and timeout on Connection Setup and returns the screen after saving,
 * leaving any dialog for the caller to answer.
 */
using System.Linq;
using System.Net.Http;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Delivery;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    /// <summary>
    /// Sharing the "device" collection keeps these tests from running in parallel with the send
    /// tests, as all of them act on the one DeliveryApp.Instance.
    /// </summary>
    [Collection("device")]
    public class SignInJobsTests
    {
        static string SaveConnection(DeliveryDevice app, string url, string timeout = "30")
        {
            app.Device.Run("menu");
            app.Device.Run("select menuList Connection Setup");
            app.Device.Run("type url " + url);
            app.Device.Run("type timeout " + timeout);
            return app.Device.Run("tap saveButton");
        }

        [Fact]
        public void LogOnLogOffAndWorkOffline()
        {
            using var app = new DeliveryDevice();
            Assert.Contains("(MainMenuPage)", app.SignIn());
            // Before signing out, this waits up to 50 × 100 ms = 5 s for the session to get a
            // LoginID, so that the one audit read below can carry a SignOut time.
            for (int i = 0; i < 50 && DeliveryApp.Instance.GetSession().LoginID == null; i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("Sign In (LogonScreen)", app.Menu("Sign Out"));
            var audit = JArray.Parse(app.Server("store/audits")).Single();
            Assert.Equal("MDA", (string)audit["ClientID"]);
            Assert.NotNull((string)audit["SignOut"]);

            SaveConnection(app, app.Url.Replace("127.0.0.1", "127.0.0.2"));
            app.Device.Run("answer OK");
            app.Device.Run("back");
            // Only the password is typed here, and that alone starts the sign-in against the
            // unreachable address.
            Assert.Contains("Do you want to work offline?", app.Device.Run("type password drive1"));
            Assert.Contains("(MainMenuPage)", app.Device.Run("answer Yes"));
            Assert.True(DeliveryApp.Instance.AuthorizedOffline);
            // While working offline, the menu offers Sign In again.
            Assert.Contains("] Sign In", app.Device.Run("menu"));
        }

        [Fact]
        public void ConnectionSetupSavesUrlAndTimeout()
        {
            using var app = new DeliveryDevice();
            Assert.Contains("The connection was saved.", SaveConnection(app, app.Url, "45"));
            app.Device.Run("answer OK");
            // The timeout is kept as a number in seconds, from the "45" typed into the page.
            Assert.Equal(45, DeliveryApp.Instance.Wstimeout);
            Assert.Equal(app.Url, DeliveryApp.Instance.WebServiceUrl);
            // Reopening the page shows the saved values being read back.
            Assert.Contains("timeout: \"45\"", app.Menu("Connection Setup"));
        }

        [Fact]
        public void MainMenuLoadsSettingsAfterSignIn()
        {
            using var app = new DeliveryDevice();
            Assert.Contains("statusButton [Status]", app.SignIn());
            var delivery = DeliveryApp.Instance;
            Assert.True(delivery.AllowDeliveryStatusChanges);
            Assert.True(delivery.IsJourneyServiceAvailable);
            Assert.Equal("Journey", delivery.JourneyNaming);
            Assert.Equal(HandheldAllowDeliveryChangeOrderStatus.UpdateSalesOrderStatus, delivery.AllowDeliveryChangeOrderStatus);
            // The five document types and the Docket naming come from the server settings loaded
            // at sign-in.
            Assert.Equal(5, delivery.ScanTrackDocumentTypeList.Count);
            Assert.Equal("Docket", delivery.AdvancedOptions.ExternalDocumentNaming);
            app.Menu("Sign Out");
            app.Device.Run("type password drive1");
            // Branches load while the journey service's availability is read, so they come with the sign-in after the one that found it.
            Assert.Equal(2, DependencyService.Get<ILocalBase>().ExecuteScalar<int>(delivery.LocalDatabaseName, "SELECT COUNT(*) FROM Branch"));
        }

        [Fact]
        public void PreferencesAreSavedAndReadBack()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            // Before any change, the photo size picker shows 3 MP.
            Assert.Contains("photoSizePicker: 3 MP", app.Menu("Preferences"));
            app.Device.Run("tap clearTransactionSwitch");
            app.Device.Run("tap savePhotosSwitch");
            app.Device.Run("type photoSizePicker 6 MP");
            app.Device.Run("type cameraPicker VelroDex");
            Assert.Contains("(MainMenuPage)", app.Device.Run("tap saveButton"));
            Assert.True(DeliveryApp.Instance.ClearTransactionNumAfterSend);
            // The preference keeps only the number from the picker's "6 MP".
            Assert.Equal("6", DeliveryApp.Instance.PhotoSizeInMP);
            var again = app.Menu("Preferences");
            Assert.Contains("clearTransactionSwitch: on", again);
            Assert.Contains("savePhotosSwitch: on", again);
            // Only the two tapped switches turn on, and the untouched prompt switch stays off.
            Assert.Contains("promptForPhotosSwitch: off", again);
            Assert.Contains("photoSizePicker: 6 MP", again);
            Assert.Contains("cameraPicker: VelroDex", again);
        }

        [Fact]
        public void ExternalDocumentSetupOpensInStandaloneModeWithoutName()
        {
            using var app = new DeliveryDevice();
            var settings = JArray.Parse(app.Server("store/settings"));
            // Before sign-in, the server settings are changed to enable the standalone journey
            // planner and blank the document name.
            settings.Single(s => (string)s["Key"] == "HandheldEnableStandaloneJourneyPlannerFunctionality")["Value"] = true;
            settings.Single(s => (string)s["Key"] == "DocumentName")["Value"]["Name"] = "";
            // The store address is built from the service URL. EnsureSuccessStatusCode fails the
            // test at once if the store rejects the new settings.
            app.Http.PutAsync(app.Url.Replace("VelroDex/Services", "store/settings"), new StringContent(settings.ToString())).Result.EnsureSuccessStatusCode();
            app.SignIn();
            var status = app.Device.Run("tap statusButton");
            Assert.Contains("has not been configured", status);
            // With no name configured, the message falls back to the external document naming,
            // Docket.
            Assert.Contains("(Docket number)", status);
            Assert.Contains("(MainMenuPage)", app.Device.Run("tap OkButton"));
        }

        [Fact]
        public void AboutShowsNameAndVersion()
        {
            using var app = new DeliveryDevice();
            var about = app.Menu("About");
            Assert.Contains("About (AboutVelroDex)", about);
            Assert.Contains("appName: VelroDex Delivery", about);
            // Only a major.minor version is required, so the check holds across builds.
            Assert.Matches(@"version: Version \d+\.\d+", about);
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldShowsTheAppsMessage()
        {
            using var app = new DeliveryDevice();
            SaveConnection(app, app.Url);
            app.Device.Run("answer OK");
            // A wrong password, an empty password and the former account all get the same message.
            foreach (var (user, password) in new[] { ("driver", "wrong"), ("driver", ""), ("former", "gone1") })
            {
                app.Device.Run("type userName " + user);
                Assert.Contains("The user name or password is not correct.", app.Device.Run("type password " + password));
                // After OK the app must stay on the sign-in screen.
                Assert.DoesNotContain("(MainMenuPage)", app.Device.Run("answer OK"));
            }
            // The user name is left empty, so signing in asks for it before any password check.
            app.Device.Run("type userName");
            Assert.Contains("Please enter your user name.", app.Device.Run("tap signInButton"));
            app.Device.Run("answer OK");
        }

        [Fact]
        public void ConnectionSetupRefusesAnAddressWithoutServicesOrATimeout()
        {
            using var app = new DeliveryDevice();
            // An address stripped of the service path fails the reachability check and marks the
            // URL invalid.
            Assert.Contains("The server could not be reached", SaveConnection(app, app.Url.Replace("VelroDex/Services", "")));
            app.Device.Run("answer OK");
            Assert.False(DeliveryApp.Instance.WSURLIsValid);
            // A timeout of 0 is refused with its own message.
            Assert.Contains("Please enter a timeout in seconds.", SaveConnection(app, app.Url, "0"));
            app.Device.Run("answer OK");
        }

        [Fact]
        public void DeliverPermissionFollowsTheUser()
        {
            using var app = new DeliveryDevice();
            Assert.Contains("(MainMenuPage)", app.SignIn("helper", "help1"));
            // The helper account signs in but may not change delivery status, while the driver
            // account in the settings test may.
            Assert.False(DeliveryApp.Instance.AllowDeliveryStatusChanges);
        }
    }
}
