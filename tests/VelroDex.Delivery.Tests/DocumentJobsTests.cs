/*
 * Exercises the delivery app's document jobs (camera photos, status changes, signatures and
 * cash-sale checks) through DeliveryDevice, then reads back what reached the server's store.
 * Setting changes a server setting before sign-in. It fetches the whole settings array, edits the
 * matching entries and writes the array back with PUT, so the app reads the new value when it
 * signs in. SetStatus fills the status page with the delivered option for one order number and
 * returns the screen after saving. Photo writes a small fixed image to a shared temp folder and
 * returns its path for the device's photo command.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    [Collection("device")]
    public class DocumentJobsTests
    {
        internal static string Photo()
        {
            // Every call writes the same bytes to the same path, so tests can share the file and a
            // later call overwrites it harmlessly.
            var path = Path.Combine(Path.GetTempPath(), "delivery-tests", "photo.png");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg=="));
            return path;
        }

        static void Setting(DeliveryDevice app, string key, JToken value)
        {
            var settings = JArray.Parse(app.Server("store/settings"));
            // Every entry with the given key is updated. If no entry has the key, the array goes
            // back unchanged.
            foreach (JObject s in settings) if ((string)s["Key"] == key) s["Value"] = value;
            // The settings URL comes from Url by swapping the services path for store/settings, so
            // it targets the same server instance the app uses.
            app.Http.PutAsync(app.Url.Replace("VelroDex/Services", "store/settings"), new StringContent(settings.ToString(), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        static string SetStatus(DeliveryDevice app, string order)
        {
            app.Device.Run("tap statusButton");
            app.Device.Run("type orderNumberStatus " + order);
            app.Device.Run("tap delivered");
            return app.Device.Run("tap setStatusButton");
        }

        [Fact]
        public void PhotoFromTheCameraIsStoredAgainstTheOrder()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            app.Device.Run("tap imageButton");
            app.Device.Run("type orderNumberImage 5001");
            app.Device.Run("tap cameraButton");
            // The photo command hands the file back as the camera's result; the page then counts
            // one image.
            Assert.Contains("imagesCount: 1", app.Device.Run("photo " + Photo()));
            Assert.Contains("MainMenuPage", app.Device.Run("tap okButton"));
            var image = (JObject)JArray.Parse(app.Server("store/images")).Single();
            Assert.Equal("5001", (string)image["DocumentNumber"]);
            // The stored size is checked against the file Photo writes, so the upload arrives
            // whole.
            Assert.Equal(73, (int)image["Size"]);
        }

        [Fact]
        public void StatusDeliveredReachesTheServer()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            Assert.Contains("MainMenuPage", SetStatus(app, "5001"));
            var change = (JObject)JArray.Parse(app.Server("store/statusChanges")).Single();
            Assert.Equal(5001, (int)change["OrderNumber"]);
            Assert.True((bool)change["MarkAsDelivered"]);
        }

        [Fact]
        public void DocketStatusImageAndSignatureReachTheServer()
        {
            using var app = new DeliveryDevice();
            // The standalone journey planner setting is switched on before sign-in. The signature
            // page later offers a Docket document type, and these orders are sent as external
            // documents.
            Setting(app, "HandheldEnableStandaloneJourneyPlannerFunctionality", true);
            app.SignIn();
            app.Device.Run("tap statusButton");
            app.Device.Run("type orderNumberStatus 88003");
            // Setting the status for 88003 returns straight to the main menu.
            Assert.Contains("(MainMenuPage)", app.Device.Run("tap setStatusButton"));
            app.Device.Run("tap imageButton");
            app.Device.Run("type orderNumberImage 88001");
            app.Device.Run("tap cameraButton");
            app.Device.Run("photo " + Photo());
            app.Device.Run("tap okButton");
            Assert.Contains("documentTypePicker: Docket", app.Device.Run("tap signatureButton"));
            app.Device.Run("type orderNumberStatus 88002");
            app.Device.Run("sign velroDexSignaturePad 10,10 40,30 80,12");
            app.Device.Run("type signeeNameEntry Di Docket");
            app.Device.Run("tap saveButton");
            var changes = JArray.Parse(app.Server("store/statusChanges"));
            // Only the status page and the photo for 88001 record status changes, in that order.
            // The signature for 88002 adds an image but no status change.
            Assert.Equal(new[] { 88003, 88001 }, changes.Select(c => (int)c["OrderNumber"]));
            Assert.All(changes, c => Assert.True((bool)c["IsExternalDocument"]));
            // Images are stored in upload order: the photo for 88001, then the signature for
            // 88002.
            Assert.Equal(new[] { "88001", "88002" }, JArray.Parse(app.Server("store/images")).Select(i => (string)i["DocumentNumber"]));
        }

        [Fact]
        public void UnpaidCashSaleShowsTheAppsMessageWhenNotAllowed()
        {
            using var app = new DeliveryDevice();
            Setting(app, "AllowDeliveryOfCashSalesNotFullyPaid", false);
            app.SignIn();
            // With unpaid cash-sale delivery disallowed, order 5003 is refused outright and no
            // status change is stored.
            Assert.Contains("A cash sale cannot be marked delivered/collected if there is a payment outstanding.", SetStatus(app, "5003"));
            Assert.Empty(JArray.Parse(app.Server("store/statusChanges")));
            app.Device.Run("answer OK");
        }

        [Fact]
        public void UnpaidCashSaleAsksAgainOnTheNextStatusChange()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            Assert.Contains("is a cash sale that is not fully paid", SetStatus(app, "5003"));
            // Answering No records nothing, so the same question is raised again on the next
            // attempt for that order.
            app.Device.Run("answer No");
            Assert.Contains("is a cash sale that is not fully paid", SetStatus(app, "5003"));
            app.Device.Run("answer Yes");
            // Only the Yes answer sends a change, which is why exactly one entry is stored.
            Assert.Equal(5003, (int)JArray.Parse(app.Server("store/statusChanges")).Single()["OrderNumber"]);
        }

        [Fact]
        public void UnpaidCashSaleIsDeliveredWhenAllCashSalesAreAllowed()
        {
            using var app = new DeliveryDevice();
            // With this setting at 3, order 5003 goes through with no cash-sale question.
            Setting(app, "HandheldAllowDeliveryChangeOrderStatus", 3);
            app.SignIn();
            Assert.Contains("MainMenuPage", SetStatus(app, "5003"));
            var change = (JObject)JArray.Parse(app.Server("store/statusChanges")).Single();
            Assert.Equal(5003, (int)change["OrderNumber"]);
            Assert.True((bool)change["MarkAsDelivered"]);
        }
    }
}
