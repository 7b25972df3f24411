/*
 * Drives the delivery app's journey screens and checks the server's journey, image and status
 * stores. These screens cover finding a journey by barcode, starting it, arriving at and departing
 * from stops, attachments taken at a stop, reordering stops, and maps and directions. Start opens
 * a DeliveryDevice and, when asked, turns on the standalone journey planner on the server. It then
 * sets journey-aware mode on the main thread and a fixed device location. All of this happens
 * before sign-in, because the app reads these values when it signs in. StartJourney and Clock wrap
 * button sequences the tests repeat, and Stop reads one stop back from the server by its id.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Net.Http;
using Brironix.VelroDex.Delivery;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    [Collection("device")]
    public class JourneyJobsTests
    {
        // Journey-aware mode on (the Preferences switch's own setter) and a location fix, then the driver signs in.
        static DeliveryDevice Start(bool standalone = false)
        {
            // The device is returned undisposed; each caller owns it through a using declaration.
            var app = new DeliveryDevice();
            if (standalone)
            {
                var settings = JArray.Parse(app.Server("store/settings"));
                // First throws if the server's settings have no entry with this key.
                settings.First(s => (string)s["Key"] == "HandheldEnableStandaloneJourneyPlannerFunctionality")["Value"] = true;
                // The whole edited array is written back, replacing the server's settings.
                app.Http.PutAsync(app.Url.Replace("VelroDex/Services", "store/settings"), new StringContent(settings.ToString())).Result.EnsureSuccessStatusCode();
            }
            // Runs on the main thread, as the Preferences switch's own setter would.
            Android.DeviceHost.RunOnMain(() => DeliveryApp.Instance.AllowJourneyAware = true);
            // This fix is the starting point of the route the Map button opens in
            // MapAndDirectionsOpenTheStopsLocations.
            Xamarin.Essentials.Geolocation.DeviceLocation = new Xamarin.Essentials.Location(51.5, -0.1);
            app.SignIn();
            return app;
        }

        // Finds journey 3001 and starts it from its stops page; returns that page.
        static string StartJourney(DeliveryDevice app, string reorder = null)
        {
            app.Device.Run("tap startJourneyButton");
            app.Device.Run("type barcodeEntry 3001");
            var stops = app.Device.Run("tap Next");
            // The reorder string is passed to drag as source and target indices. The button
            // toggles reorder mode on and then off, and neither the drag nor the toggle may print
            // an error.
            if (reorder != null) { app.Device.Run("tap reorderButton"); Assert.DoesNotContain("error:", app.Device.Run("drag dragSortListView " + reorder) + app.Device.Run("tap reorderButton")); }
            app.Device.Run("tap startButton");
            // Returns the stops page as it looked before startButton, not the screen after
            // starting.
            return stops;
        }

        /// <summary>
        /// The JSONPath query searches the RawStops of every journey for the id. It returns null
        /// when no stop matches.
        /// </summary>
        static JObject Stop(DeliveryDevice app, int id) => (JObject)JArray.Parse(app.Server("store/journeys")).SelectToken($"$..RawStops[?(@.JourneyStopID == {id})]");

        // Arrive or Depart: the journey button, then the time it asks to confirm; returns the page.
        static string Clock(DeliveryDevice app, string time) { app.Device.Run("tap startJourneyButton"); return app.Device.Run("answer " + time); }

        [Fact]
        public void TodaysJourneysListsTheDriversJourneysAndOpensOne()
        {
            using var app = Start(standalone: true);
            // An empty command returns the current screen. In standalone mode, sign-in lands on
            // today's journey list.
            var list = app.Device.Run("");
            Assert.Contains("Upcoming Journey List (TodaysJourneysPage)", list);
            Assert.Contains("3001 | Truck 7", list);
            Assert.Contains("3002 | Van 2", list);
            // Journey 3009 is left off the list, and FindByBarcodeAndStartJourney reports it as
            // deleted.
            Assert.DoesNotContain("3009", list);
            var header = app.Device.Run("tap okButton");
            Assert.Contains("(JourneyHeaderPage)", header);
            Assert.Contains("North run", header);
        }

        [Fact]
        public void FindByBarcodeAndStartJourney()
        {
            using var app = Start();
            app.Device.Run("tap startJourneyButton");
            // An unknown number gives only a toast, while 3009 raises a dialog that must be
            // answered before the next entry.
            Assert.Contains("toast: Journey number not found.", app.Device.Run("type barcodeEntry 3999"));
            Assert.Contains("does not exist or has been deleted", app.Device.Run("type barcodeEntry 3009"));
            app.Device.Run("answer OK");
            // The prefixed barcode still resolves to journey 3001.
            var header = app.Device.Run("type barcodeEntry JN-3001");
            Assert.Contains("North run", header);
            Assert.Contains("Truck 7", header);
            var stops = app.Device.Run("tap Next");
            Assert.Contains("[0] 1 | Acme Builders", stops);
            Assert.Contains("[2] 3 | Cole Cash & Carry", stops);
            Assert.Contains("startJourneyButton [Arrive]", app.Device.Run("tap startButton"));
            // The server marks the first journey's Status as 1 once it has started.
            Assert.Equal(1, (int)JArray.Parse(app.Server("store/journeys"))[0]["Status"]);
        }

        [Fact]
        public void ArriveAtAndDepartFromAStop()
        {
            using var app = Start();
            StartJourney(app);
            Assert.Contains("Confirm arrival time", app.Device.Run("tap startJourneyButton"));
            Assert.Contains("Sales Order 5001", app.Device.Run("answer 09:10"));
            // Tapping OK and then answering Yes confirms the stop's delivery, after which the
            // button changes to Depart.
            app.Device.Run("tap OK");
            Assert.Contains("startJourneyButton [Depart]", app.Device.Run("answer Yes"));
            Assert.Contains("Confirm departure time", app.Device.Run("tap startJourneyButton"));
            Assert.Contains("startJourneyButton [Arrive]", app.Device.Run("answer 09:40"));
            var stop = Stop(app, 101);
            // Only hour and minute are compared, because the stored values carry a full date.
            Assert.Equal("09:10", ((DateTime)stop["ActualArrivalTime"]).ToString("HH:mm"));
            Assert.Equal("09:40", ((DateTime)stop["ActualDepartureTime"]).ToString("HH:mm"));
        }

        [Fact]
        public void AttachmentsTakenAtAStopReachTheServerWithItsOk()
        {
            using var app = Start();
            StartJourney(app);
            Clock(app, "09:10");
            app.Device.Run("tap signatureButton");
            app.Device.Run("sign velroDexSignaturePad 10,10 40,30 80,12 / 20,40 70,45");
            app.Device.Run("type signeeNameEntry Ann Acme");
            app.Device.Run("tap saveButton");
            // One photo is taken from the camera and one from the library, each after answering
            // the source prompt.
            foreach (var source in new[] { "Camera", "Library" }) { app.Device.Run("tap imagesButton"); app.Device.Run("answer " + source); app.Device.Run("photo " + DocumentJobsTests.Photo()); }
            Assert.Contains("startJourneyButton [Depart]", app.Device.Run("tap OK"));
            var images = JArray.Parse(app.Server("store/images"));
            // The flags are sorted before comparing, so upload order does not matter: two photos
            // and one signature.
            Assert.Equal(new[] { false, false, true }, images.Select(i => (bool)i["IsSignature"]).OrderBy(b => b));
            Assert.All(images, i => Assert.Equal("5001", (string)i["DocumentNumber"]));
            Assert.True((bool)JArray.Parse(app.Server("store/statusChanges")).Single()["MarkAsDelivered"]);
        }

        [Fact]
        public void AJourneyEndsBackAtTheBranchAndANewOneCanStart()
        {
            using var app = Start();
            StartJourney(app);
            // Each of the three stops gets an arrival on the hour and a departure at half past. If
            // confirming a stop raises the cash-sale question, that is answered Yes as well.
            foreach (var hour in new[] { 9, 10, 11 })
            {
                Clock(app, $"{hour}:00");
                app.Device.Run("tap OK");
                if (app.Device.Run("answer Yes").Contains("is a cash sale that is not fully paid")) app.Device.Run("answer Yes");
                Clock(app, $"{hour}:30");
            }
            // Once all stops are done, a fourth clock-in at 12:00 ends the journey back at the
            // branch and restores the Start Journey button.
            Assert.Contains("startJourneyButton [Start Journey]", Clock(app, "12:00"));
            // Status 2 marks the finished journey on the server.
            Assert.Equal(2, (int)JArray.Parse(app.Server("store/journeys"))[0]["Status"]);
            app.Device.Run("tap startJourneyButton");
            app.Device.Run("type barcodeEntry 3002");
            app.Device.Run("tap Next");
            Assert.Contains("startJourneyButton [Arrive]", app.Device.Run("tap startButton"));
        }

        [Fact]
        public void ViewStopsStopDetailsAndProducts()
        {
            using var app = Start();
            StartJourney(app);
            var next = app.Device.Run("tap journeyDetailsButton");
            Assert.Contains("Next stops (JourneyNextStopsPage)", next);
            Assert.Contains("2 | Bell Homes", next);
            // Index 1 of the pending list is stop 2, whose details and transactions are opened
            // next.
            app.Device.Run("select pendingStopsList 1");
            var stop = app.Device.Run("tap detailsButton");
            Assert.Contains("Stop 2", stop);
            Assert.Contains("Sales Order 5002", stop);
            Assert.Contains("Credit Note 7001", stop);
            app.Device.Run("select transactionsList 0");
            Assert.Contains("Cement 25kg", app.Device.Run("tap detailsButton"));
        }

        [Fact]
        public void ReorderStopsBeforeStarting()
        {
            using var app = Start();
            // Dragging index 2 to 0 moves the third stop to the front. Stop 103 becomes number 1
            // and stop 101 moves down to 2.
            StartJourney(app, reorder: "2 0");
            Assert.Equal(1, (int)Stop(app, 103)["StopNumber"]);
            Assert.Equal(2, (int)Stop(app, 101)["StopNumber"]);
            Assert.Contains("Confirm arrival time", app.Device.Run("tap startJourneyButton"));
            // The first arrival now lands at the moved stop.
            Assert.Contains("Cole Cash & Carry", app.Device.Run("answer 11:00"));
        }

        [Fact]
        public void ReorderMidJourneyShowsOnTheDevice()
        {
            using var app = Start();
            StartJourney(app);
            Clock(app, "09:10");
            app.Device.Run("tap OK");
            app.Device.Run("answer Yes");
            Clock(app, "09:40");
            app.Device.Run("tap journeyDetailsButton");
            app.Device.Run("tap reorderButton");
            // With the first stop done, moving pending index 1 to 0 makes stop 103 the next stop,
            // numbered 2. Save sends the new order to the server.
            app.Device.Run("drag pendingStopsList 1 0");
            app.Device.Run("tap reorderButton");
            app.Device.Run("tap saveButton");
            Assert.Equal(2, (int)Stop(app, 103)["StopNumber"]);
            Assert.Contains("[0] 2 | Cole Cash & Carry", app.Device.Run("tap journeyDetailsButton"));
            app.Device.Run("back");
            Assert.Contains("Cole Cash & Carry", Clock(app, "10:00"));
        }

        [Fact]
        public void MapAndDirectionsOpenTheStopsLocations()
        {
            using var app = Start();
            app.Device.Run("tap startJourneyButton");
            app.Device.Run("type barcodeEntry 3001");
            // The route starts at the location set in Start, followed by each stop's coordinates
            // in stop order.
            Assert.Contains("google.com/maps/dir/51.5,-0.1/51.5074,-0.1278/51.4545,-0.0301/51.4201,-0.2105", app.Device.Run("tap Map"));
            app.Device.Run("tap backButton");
            app.Device.Run("tap Next");
            app.Device.Run("tap startButton");
            app.Device.Run("tap journeyDetailsButton");
            app.Device.Run("select pendingStopsList 1");
            app.Device.Run("tap detailsButton");
            // Directions open a geo URI for the second stop's coordinates, in driving mode.
            Assert.Contains("opened: geo:0,0?q=51.4545%2C-0.0301&mode=driving", app.Device.Run("tap directionsButton"));
        }

        [Fact]
        public void DepartureBeforeArrivalIsRefused()
        {
            using var app = Start();
            StartJourney(app);
            Clock(app, "09:10");
            app.Device.Run("tap OK");
            app.Device.Run("answer Yes");
            // 08:30 is earlier than the 09:10 arrival, so the departure is refused.
            Assert.Contains("Your departure time must be later than your arrival time", Clock(app, "08:30"));
            // After the refusal the stop still has no departure time on the server.
            Assert.Null(Stop(app, 101)["ActualDepartureTime"]);
        }
    }
}
