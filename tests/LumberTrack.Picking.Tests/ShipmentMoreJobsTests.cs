using System;
using System.IO;
using System.Linq;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    /// <summary>
    /// This class shares the non-parallel device collection with the other test classes shown,
    /// since they all drive one process-wide app.
    /// </summary>
    [Collection("device")]
    public class ShipmentMoreJobsTests
    {
        // The shipping page as MainScreenInventory's shipping button builds it, then shipment 7001 opened by its number.
        static string OpenShipment(PickingDevice app, int shpnum = 7001)
        {
            app.SignIn(() => new CarrierMobileOrders(new CarrierMobileOrdersViewModel()));
            return app.Device.Run("type customEntry " + shpnum);
        }

        // Weight and inspection act on a tapped line: tap the first, then close its process menu.
        static void TapFirstLine(PickingDevice app)
        {
            app.Device.Run("select ShipInfoList 0");
            // Back closes only the process menu and leaves the line selected, and the Wi-Fi test
            // shows that a taken line is what enables Weight and Inspection.
            app.Device.Run("back");
        }

        /// <summary>
        /// Parses the whole shipment store and returns the first record with that shpNum. First
        /// throws when nothing matches, which fails the test at once.
        /// </summary>
        static JObject Shipment(PickingDevice app, int shpnum) => JArray.Parse(app.Server("store/shipments")).OfType<JObject>().First(s => (int)s["shpNum"] == shpnum);

        [Fact]
        public void ChangeStatusStoresTheChosenStatusAndItsDate()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            Assert.Contains("Picker internalPicker: Assigned", app.Device.Run("tap Change Status"));
            // Choosing Ready shows a Ready Date field, and saving stores status R.
            Assert.Contains("Ready Date:", app.Device.Run("type internalPicker Ready"));
            Assert.Contains("Shipment 7001 status changed to R.", app.Device.Run("tap Save"));
            var s = Shipment(app, 7001);
            Assert.Equal("R", (string)s["shpStatus"]);
            // Only the date part is compared, so any time of day in the stored value is ignored.
            Assert.Equal(DateTime.Today, ((DateTime)s["readyDate"]).Date);
        }

        [Fact]
        public void EditHeaderSavesCarrierAndUnitAndShowsTheUserDefinedFields()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            var page = app.Device.Run("tap Edit Header");
            Assert.Contains("Shipment # 7001 Edit", page);
            Assert.Contains("Label: Driver Name", page);
            app.Device.Run("type internalPicker NORTHHL");
            app.Device.Run("type Value U-42");
            Assert.Contains("Shipment successfully edited.", app.Device.Run("tap Save"));
            var s = Shipment(app, 7001);
            Assert.Equal("NORTHHL/U-42", $"{s["vendor"]}/{s["unitRef"]}");
        }

        [Fact]
        public void EditHeaderKeepsTheCarrierOfAnOutboundShipment()
        {
            using var app = new PickingDevice();
            OpenShipment(app, 7002);
            app.Device.Run("tap Change Status");
            app.Device.Run("type internalPicker Outbound");
            // Status O is set through the status page first, and back then returns to the picking
            // page for Edit Header.
            Assert.Contains("Shipment 7002 status changed to O.", app.Device.Run("tap Save"));
            app.Device.Run("back");
            Assert.Contains("Shipment # 7002 Edit", app.Device.Run("tap Edit Header"));
            // The device answers a command on a disabled control with text that starts with "!",
            // so the carrier cannot be changed once the shipment is outbound.
            Assert.StartsWith("! 'internalPicker' is disabled", app.Device.Run("type internalPicker FASTFRT"));
        }

        [Fact]
        public void WeightIsSavedForTheShipment()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            TapFirstLine(app);
            Assert.Contains("Label weightUnit: LBS", app.Device.Run("tap Weight"));
            // The unit is a label showing LBS, so typing into it is refused and the weight is
            // stored as typed.
            Assert.Contains("takes no text", app.Device.Run("type weightUnit KGS"));
            app.Device.Run("type weightOut 18250");
            Assert.Contains("Weight successfully saved.", app.Device.Run("tap Save"));
            Assert.Equal(18250, (double)Shipment(app, 7001)["actualLdWeight"]);
        }

        // A line tapped while Wi-Fi is down is not taken, so weight and inspection stay off until a line is.
        [Fact]
        public void ALineTappedWithoutWiFiLeavesWeightAndInspectionOff()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            app.Device.Run("network off");
            // With the network off, selecting the line only shows the connection message.
            Assert.Contains("Please, verify your Network Connection.", app.Device.Run("select ShipInfoList 0"));
            app.Device.Run("answer OK");
            app.Device.Run("network on");
            // Turning the network back on does not take the line, so both buttons stay disabled.
            Assert.Contains("disabled", app.Device.Run("tap Weight"));
            Assert.Contains("disabled", app.Device.Run("tap Inspection"));
        }

        [Fact]
        public void TruckInspectionIsSaved()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            TapFirstLine(app);
            Assert.Contains("(PickingInspectionForm)", app.Device.Run("tap Inspection"));
            app.Device.Run("tap outsideWallPanels");
            app.Device.Run("type comments Floor swept");
            Assert.Contains("Inspection successfully added.", app.Device.Run("tap Save"));
            var s = Shipment(app, 7001);
            Assert.Equal("PASS/Floor swept", $"{s["tiOutsideWallPanels"]}/{s["tiComments"]}");
        }

        [Fact]
        public void OrderHeaderAndItemNotesShowAndSave()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            Assert.Contains("Call the site office before delivery.", app.Device.Run("tap Notes"));
            app.Device.Run("type textBox_Note Leave at gate 3.");
            Assert.Contains("Note successfully added.", app.Device.Run("tap Save"));
            app.Device.Run("select ShipInfoList 0");
            Assert.Contains("Wrap bundles.", app.Device.Run("answer Item Note"));
            app.Device.Run("type textBox_Note Wrap and band.");
            app.Device.Run("tap Save");
            var notes = JArray.Parse(app.Server("store/notes")).Select(n => $"{n["orditem"]}:{n["comments"]}");
            // The store starts with one header note and afterwards holds exactly these two notes
            // in this order. The saved header note replaces the old one under orditem 0, and the
            // item note sits under orditem 1.
            Assert.Equal(new[] { "0:Leave at gate 3.", "1:Wrap and band." }, notes);
        }

        [Fact]
        public void PickListPdfIsWrittenToATempFileAndShown()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            var page = app.Device.Run("tap Pick List");
            Assert.Contains("== Pick List (PickingReportingDocument) ==", page);
            // A newline is added after both sides so the match must end at the file path, which
            // rejects a longer path that merely starts with it.
            Assert.Contains("CustomWebView: file:///android_asset/pdfjs/web/viewer.html?file=" + Path.Combine(Path.GetTempPath(), "ShipmentPickingListReport.pdf") + "\n", page + "\n");
            var pdf = File.ReadAllText(Path.Combine(Path.GetTempPath(), "ShipmentPickingListReport.pdf"));
            // The temp file is a real PDF: it begins with the %PDF header and contains the text
            // Shipment 7001.
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Shipment 7001", pdf);
        }

        [Fact]
        public void DriverSignatureIsStoredForTheShipment()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            Assert.Contains("Entry entryShpNumValue: \"7001\"", app.Device.Run("tap Signature"));
            // The pad must be drawn on, because the last test shows an unsigned pad being refused.
            app.Device.Run("sign padView 10,10 60,40 120,20 / 30,50 90,50");
            Assert.Contains("Signature successfully saved.", app.Device.Run("tap Save"));
            var sig = JArray.Parse(app.Server("store/signatures")).Last;
            // The newest entry carries doctype SHP and the shipment number as its key, and its
            // image is base64 PNG data.
            Assert.Equal("SHP/7001", $"{sig["doctype"]}/{sig["dockey"]}");
            Assert.StartsWith("iVBOR", (string)sig["image"]);
        }

        [Fact]
        public void QuickTransferCreatesAShipmentBetweenTheConfiguredLocations()
        {
            using var app = new PickingDevice();
            // Two locations are stored and WEST is set as the default location, and the transfer
            // is expected to run from that default to MAIN.
            foreach (var (prefix, code, val) in new[] { ("LOC", "MAIN", "Main Yard"), ("LOC", "WEST", "West Yard"), ("DEFAULTS", "LOC", "WEST") })
                PickingDevice.SetCode(prefix, code, val, "0");
            app.SignIn(() => new CarrierMobileOrders(new CarrierMobileOrdersViewModel()));
            Assert.Contains("(CreateQuickTransfer)", app.Device.Run("tap [fa-edit] Create Quick Transfer"));
            Assert.Contains("Quick transfer shipment 7004 created from WEST to MAIN.", app.Device.Run("tap Save"));
            Assert.Contains("(CarrierMobileOrders)", app.Device.Run("answer OK"));
            var s = Shipment(app, 7004);
            // The new shipment stores its source in loc, its destination in destLoc and status A.
            Assert.Equal("WEST/MAIN/A", $"{s["loc"]}/{s["destLoc"]}/{s["shpStatus"]}");
        }

        [Fact]
        public void AnEmptyNoteOrAnUnsignedPadShowsTheAppsMessageAndSavesNothing()
        {
            using var app = new PickingDevice();
            OpenShipment(app);
            app.Device.Run("tap Notes");
            // Nothing follows the field name, so the note is empty.
            app.Device.Run("type textBox_Note ");
            Assert.Contains("Please, enter a note.", app.Device.Run("tap Save"));
            app.Device.Run("back");
            app.Device.Run("tap Signature");
            Assert.Contains("Please, enter in a signature.", app.Device.Run("tap Save"));
            // Nothing was saved: the first note is still the one stored before, and the signature
            // store stays empty.
            Assert.Equal("Call the site office before delivery.", (string)JArray.Parse(app.Server("store/notes"))[0]["comments"]);
            Assert.Empty(JArray.Parse(app.Server("store/signatures")));
        }
    }
}
