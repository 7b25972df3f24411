/*
 * Drives the delivery app through a scripted device to check that notes, status changes, photos,
 * signatures and locations reach the test server's store. Some are sent at once, and others are
 * queued offline or with the network off and sent later. Each test signs in on a fresh
 * DeliveryDevice and issues text commands through Device.Run. It asserts on the screen text those
 * commands return, then reads the server's store as JSON. SaveUrl and StatusAndPhoto wrap command
 * sequences that tests repeat, and Single reads a store expected to hold exactly one record.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these device tests and the
    /// sign-in tests take turns with the app.
    /// </summary>
    [Collection("device")]
    public class SendJobsTests
    {
        /// <summary>
        /// Changes only the address and leaves the timeout as saved; the closing "answer OK"
        /// dismisses the dialog raised by saving, so the next command acts on the page again.
        /// </summary>
        static void SaveUrl(DeliveryDevice app, string url)
        {
            app.Menu("Connection Setup");
            app.Device.Run("type url " + url);
            app.Device.Run("tap saveButton");
            app.Device.Run("answer OK");
        }

        /// <summary>
        /// Enumerable.Single throws unless the store holds exactly one record, so a missing or
        /// duplicated send fails the test right here.
        /// </summary>
        static JObject Single(DeliveryDevice app, string store) => (JObject)JArray.Parse(app.Server("store/" + store)).Single();

        // Marks one order delivered on the Status page (Send then offers the queue) and photographs another; returns the page OK leads to.
        static string StatusAndPhoto(DeliveryDevice app, string statusOrder, string imageOrder)
        {
            app.Device.Run("tap statusButton");
            app.Device.Run("type orderNumberStatus " + statusOrder);
            app.Device.Run("tap delivered");
            // The appended newline lets the match on the trailing "\n" succeed even when the Send
            // button is the last line of the output.
            Assert.Contains("sendButton [Send]\n", app.Device.Run("tap setStatusButton") + "\n");
            app.Device.Run("tap imageButton");
            app.Device.Run("type orderNumberImage " + imageOrder);
            app.Device.Run("tap cameraButton");
            app.Device.Run("photo " + DocumentJobsTests.Photo());
            // Callers differ on this screen: the offline test ignores it, while the network-off
            // test expects the main menu.
            return app.Device.Run("tap okButton");
        }

        [Fact]
        public void NoteAddedOnTheStatusPageReachesTheServer()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            app.Device.Run("tap statusButton");
            app.Device.Run("type orderNumberStatus 5001");
            Assert.Contains("Notes for 5001", app.Device.Run("tap addNotes"));
            app.Device.Run("type velrodexEditor Left at the back door");
            // The button caption changing to Edit Note shows the note is now held for the order.
            Assert.Contains("addNotes [Edit Note]", app.Device.Run("tap addButton"));
            app.Device.Run("tap delivered");
            app.Device.Run("tap setStatusButton");
            // The note is only sent with the status change that follows, so it is read after
            // setStatusButton.
            var note = Single(app, "notes");
            Assert.Equal("5001", (string)note["DocumentID"]);
            Assert.Equal("Left at the back door", (string)note["NoteText"]);
            // Equal MobileNoteID values tie the stored status change to the stored note.
            Assert.Equal((int)note["MobileNoteID"], (int)Single(app, "statusChanges")["MobileNoteID"]);
        }

        [Fact]
        public void DeliveryLocationFromTheDeviceIsStoredAgainstTheOrder()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            app.Device.Run("menu");
            Assert.Contains("(SetLocationLayoutPage)", app.Device.Run("select menuList Set Location"));
            app.Device.Run("location 51.4545 -0.0301");
            // This page's control is OrderNumberStatus with a capital O, unlike orderNumberStatus
            // on the Status page.
            app.Device.Run("type OrderNumberStatus 5001");
            Assert.Contains("(MainMenuPage)", app.Device.Run("tap SetButton"));
            var location = Single(app, "orderLocations");
            Assert.Equal(5001, (int)location["OrderNumber"]);
            Assert.Equal(51.4545, (double)location["Latitude"]);
            Assert.Equal(-0.0301, (double)location["Longitude"]);
        }

        [Fact]
        public void ItemsQueuedOfflineAreListedDeletedAndSentOnceBackOnline()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            // Signing out first makes the next sign-in run against the changed address.
            app.Menu("Sign Out");
            // Swapping the host gives an address sign-in cannot reach, as the offline prompt below
            // shows.
            SaveUrl(app, app.Url.Replace("127.0.0.1", "127.0.0.2"));
            app.Device.Run("back");
            app.Device.Run("type userName driver");
            // Typing the password starts the sign-in without a tap; failing to reach the server
            // brings up the offline offer.
            Assert.Contains("Do you want to work offline?", app.Device.Run("type password drive1"));
            app.Device.Run("answer Yes");
            // While offline, three items are queued: a status for 5001, a photo for 5003 and a
            // location for 5002.
            StatusAndPhoto(app, "5001", "5003");
            app.Menu("Set Location");
            app.Device.Run("location 51.5 -0.12");
            app.Device.Run("type OrderNumberStatus 5002");
            app.Device.Run("tap SetButton");
            app.Menu("Unsent Items");
            // The picker chooses which kind of queued item the list shows; each answer selects a
            // kind.
            app.Device.Run("tap pickerFilter");
            Assert.Contains("[0] 5001 |", app.Device.Run("answer Status Updates"));
            app.Device.Run("tap pickerFilter");
            Assert.Contains("[0] 5002 | 51.5 | -0.12", app.Device.Run("answer Location Updates"));
            // A long press on row 0 offers Delete, and OK confirms it, after which 5002 must be
            // gone from the list.
            app.Device.Run("hold unSentOrdersListView 0");
            app.Device.Run("answer Delete");
            Assert.DoesNotContain("5002", app.Device.Run("answer OK"));
            app.Device.Run("back");
            // Nothing may reach the server while the app works offline.
            Assert.Empty(JArray.Parse(app.Server("store/statusChanges")));
            SaveUrl(app, app.Url);
            // With the real address back, Send leads to the logon screen, and signing in there is
            // what sends the queue, as the store checks below show.
            Assert.Contains("(LogonScreen)", app.Device.Run("tap sendButton"));
            app.Device.Run("type userName driver");
            app.Device.Run("type password drive1");
            Assert.True((bool)Single(app, "statusChanges")["MarkAsDelivered"]);
            Assert.Equal(73, (int)Single(app, "images")["Size"]);
            // The location deleted from the queue is never sent.
            Assert.Empty(JArray.Parse(app.Server("store/orderLocations")));
            app.Menu("Unsent Items");
            app.Device.Run("tap pickerFilter");
            // Items already sent drop out of the unsent list.
            Assert.DoesNotContain("5001 |", app.Device.Run("answer Status Updates"));
        }

        [Fact]
        public void StatusAndPhotoTakenWithTheNetworkOffAreQueuedAndSent()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            // The address stays valid here; only the device network is off, yet both steps still
            // finish back on the main menu.
            app.Device.Run("network off");
            Assert.Contains("(MainMenuPage)", StatusAndPhoto(app, "5002", "5001"));
            app.Menu("Unsent Items");
            app.Device.Run("tap pickerFilter");
            // The 5002 status is expected in the second row, and the send below stores status
            // changes for both 5002 and the photographed 5001.
            Assert.Contains("[1] 5002 |", app.Device.Run("answer Status Updates"));
            app.Device.Run("back");
            app.Device.Run("network on");
            app.Device.Run("tap sendButton");
            // Sorting makes the check independent of the order in which the queue is sent.
            Assert.Equal(new[] { 5001, 5002 }, JArray.Parse(app.Server("store/statusChanges")).Select(c => (int)c["OrderNumber"]).OrderBy(n => n));
            Assert.Equal("5001", (string)Single(app, "images")["DocumentNumber"]);
        }

        [Fact]
        public void SignatureDrawnOnThePadIsStoredWithTheSigneeName()
        {
            using var app = new DeliveryDevice();
            app.SignIn();
            Assert.Contains("documentTypePicker: Sales Order", app.Device.Run("tap signatureButton"));
            app.Device.Run("type orderNumberStatus 5001");
            // Two strokes, split by the slash, are drawn as lists of points.
            app.Device.Run("sign velroDexSignaturePad 10,10 40,30 80,12 / 20,40 70,45");
            app.Device.Run("type signeeNameEntry Ann Acme");
            Assert.Contains("(MainMenuPage)", app.Device.Run("tap saveButton"));
            var image = Single(app, "images");
            Assert.Equal("5001", (string)image["DocumentNumber"]);
            Assert.True((bool)image["IsSignature"]);
            Assert.Equal("Ann Acme", (string)image["SigneeName"]);
            // Only a positive size is checked, because the image is rendered from the strokes.
            Assert.True((int)image["Size"] > 0);
        }
    }
}
