/*
 * Drives the picking app's shipping screens by sending text commands to the device session, then
 * checks each result in the returned screen text and in the server's JSON store. Every test starts
 * its own PickingDevice, signs in onto the shipping list and opens a shipment by typing its number
 * into customEntry. Scanning a tag on that page picks it. Answering Substitution or Unpicking on a
 * selected line opens a search dialog that EnterInSearchDialog fills, and Tag reads the store to
 * confirm where each tag ended up.
 */
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and these tests need that because they
    /// share the process-wide Application.Current.
    /// </summary>
    [Collection("device")]
    public class ShipmentJobsTests
    {
        // The shipping page as MainScreenInventory's shipping button builds it.
        static string OpenShipping(PickingDevice app) => app.SignIn(() => new CarrierMobileOrders(new CarrierMobileOrdersViewModel()));

        /// <summary>
        /// Returns the picking page and drops the list screen that OpenShipping returned on the
        /// way.
        /// </summary>
        static string OpenShipment(PickingDevice app, string shpnum)
        {
            OpenShipping(app);
            return app.Device.Run("type customEntry " + shpnum);
        }

        // The search dialog's bar has the default visual, so its renderer's search key only runs the bar's (unbound) SearchCommand; the user taps Go.
        static string EnterInSearchDialog(PickingDevice app, string text)
        {
            app.Device.Run("type SearchEntry " + text);
            return app.Device.Run("tap Go");
        }

        /// <summary>
        /// Returns a tag's store entry as status/shpNum, or null when no entry has that tagNum. For
        /// example, it gives P/7001 once tag 100101 is picked onto 7001 and A/0 once the tag is
        /// freed. The store is fetched fresh on each call.
        /// </summary>
        static string Tag(PickingDevice app, string tagnum)
        {
            var tags = Newtonsoft.Json.Linq.JArray.Parse(app.Server("store/tags"));
            foreach (var t in tags) if ((string)t["tagNum"] == tagnum) return $"{t["tagStatus"]}/{t["shpNum"]}";
            return null;
        }

        [Fact]
        public void ListsTheOpenShipmentsAndOpensOneByItsNumber()
        {
            using var app = new PickingDevice();
            var list = OpenShipping(app);
            Assert.Contains("(CarrierMobileOrders)", list);
            Assert.Contains("7002 | NORTHHL | 5002 | BH-2231 | Bay Homes Ltd", list);
            // The first figure of a line's count is the picked quantity: the next test sees it
            // rise from 0/240 to 120/240 when one tag is scanned.
            Assert.Contains("SPF2X6-10 SPF 2x6 #2 10ft | 0/40", app.Device.Run("tap 7003"));
            app.Device.Run("back");
            var shipment = app.Device.Run("type customEntry 7001");
            Assert.Contains("(PickingMainModule)", shipment);
            Assert.Contains("SPF2X4-8 SPF 2x4 #2 8ft | 0/240", shipment);
        }

        [Fact]
        public void APickedTagIsStoredOnTheShipmentAndCountedOnItsLine()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            // Tag 100101 carries 120 of the SPF2X4-8 line's 240.
            var page = app.Device.Run("type customEntry 100101");
            Assert.Contains("Tag 100101 has been picked.", page);
            Assert.Contains("SPF2X4-8 SPF 2x4 #2 8ft | 120/240", page);
            Assert.Equal("P/7001", Tag(app, "100101"));
        }

        [Fact]
        public void SubstituteReplacesThePickedTag()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            app.Device.Run("type customEntry 100101");
            app.Device.Run("select ShipInfoList 0");
            app.Device.Run("answer Substitution");
            // The unknown number is refused first. The line is then selected and the action chosen
            // again, so the real tag goes through a fresh dialog.
            Assert.Contains("Tag 999999 does not exist.", EnterInSearchDialog(app, "999999"));
            app.Device.Run("select ShipInfoList 0");
            app.Device.Run("answer Substitution");
            Assert.Contains("Tag 100102 has been substituted.", EnterInSearchDialog(app, "100102"));
            // Substitution moves the shipment link: the new tag takes P/7001 and the replaced tag
            // drops to A/0.
            Assert.Equal("P/7001", Tag(app, "100102"));
            Assert.Equal("A/0", Tag(app, "100101"));
        }

        [Fact]
        public void UnpickFromTheLineFreesTheTag()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            app.Device.Run("type customEntry 100101");
            app.Device.Run("select ShipInfoList 0");
            app.Device.Run("answer Unpicking");
            Assert.Contains("Tag 999999 does not exist.", EnterInSearchDialog(app, "999999"));
            app.Device.Run("select ShipInfoList 0");
            app.Device.Run("answer Unpicking");
            Assert.Contains("Tag 100101 has been unpicked.", EnterInSearchDialog(app, "100101"));
            Assert.Equal("A/0", Tag(app, "100101"));
            // Back on the picking page, the line count returns from 120/240 to 0/240.
            Assert.Contains("SPF2X4-8 SPF 2x4 #2 8ft | 0/240", app.Device.Run("back"));
        }

        // Nothing opens the tag function page yet: it is pushed over the shipment with the shipment's post data, as its constructor takes them.
        static string OpenTagFunction(PickingDevice app, FunctionOptions option, string tagnum) =>
            BatchJobsTests.Open(app, () => new SearchTagForFunctions(new SearchTagForFunctionsViewModel(7001, tagnum, new RootShippingPostData { shpNum = 7001 }, option, "5001")));

        [Fact]
        public void TheTagFunctionPageSubstitutesAndUnpicksWithoutPickingTheTagFirst()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            app.Device.Run("type customEntry 100101");
            // The page is built with 100102 and Substitution, so btnOk alone runs it, although
            // 100102 was never scanned.
            OpenTagFunction(app, FunctionOptions.Substitution, "100102");
            Assert.Contains("Tag 100102 has been substituted.", app.Device.Run("tap btnOk"));
            // Both states are joined into one string so that a single failure shows each tag.
            Assert.Equal("P/7001 A/0", Tag(app, "100102") + " " + Tag(app, "100101"));
            Assert.Contains("Shp#: 7001", app.Device.Run("answer OK"));
            OpenTagFunction(app, FunctionOptions.Unpicking, "999999");
            Assert.Contains("Tag 999999 does not exist.", app.Device.Run("tap btnOk"));
            app.Device.Run("answer OK");
            app.Device.Run("back");
            // TagEntry takes 100102, which the substitution put on 7001, and btnOk unpicks it.
            app.Device.Run("type TagEntry 100102");
            Assert.Contains("Tag 100102 has been unpicked.", app.Device.Run("tap btnOk"));
            Assert.Equal("A/0", Tag(app, "100102"));
        }

        [Fact]
        public void QuickCompleteMovesTheShipmentOutboundAndPrintsItsBillOfLading()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("CONFIG", "QUICK COMPLETE SHIP", "OUTBOUND PRINT", "0");
            var page = OpenShipment(app, "7002");
            Assert.Contains("Shp#: 7002", page);
            Assert.Contains("Ord#: 5002", page);
            // Shipment 7002 needs 120 in all, the same quantity one scan of 100101 adds (it showed
            // 120/240 on 7001 earlier), so FULLY SHIPPED and [Complete] appear only after that
            // scan.
            Assert.Contains("MIN:0  MAX:120  TOTAL:120", page);
            Assert.DoesNotContain("[Complete]", page);
            Assert.DoesNotContain("FULLY SHIPPED", page);
            page = app.Device.Run("type customEntry 100101");
            Assert.Contains("FULLY SHIPPED", page);
            Assert.Contains("[Complete]", page);
            Assert.Contains("Complete Orders on this Shipment?", app.Device.Run("tap Complete"));
            // Answering Yes stores status O for the shipment and leaves a print entry naming 7002.
            Assert.Contains("status changed to O", app.Device.Run("answer Yes"));
            Assert.Contains("\"shpStatus\": \"O\"", app.Server("store/shipments"));
            Assert.Contains("7002", app.Server("store/prints"));
        }

        [Fact]
        public void PrintBolAsksTheServerToPrintIt()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            // The request is checked in the server's print store, not on the screen.
            app.Device.Run("tap Print BOL");
            Assert.Contains("7001", app.Server("store/prints"));
        }

        [Fact]
        public void ViewTagsListsThePickedTags()
        {
            using var app = new PickingDevice();
            OpenShipment(app, "7001");
            app.Device.Run("type customEntry 100101");
            var tags = app.Device.Run("tap View Tags");
            Assert.Contains("(PickingTagsPage)", tags);
            Assert.Contains("100101", tags);
        }

        // A 16-character scan is an 8-digit shipment number followed by an 8-digit order number.
        [Fact]
        public void ASixteenCharacterScanOpensTheShipmentOfThatOrder()
        {
            using var app = new PickingDevice();
            OpenShipping(app);
            // The 16 characters split into 00007001 and 00005001, and the page that opens lists an
            // SPF2X6-10 line at 0/80.
            var page = app.Device.Run("type customEntry 0000700100005001");
            Assert.Contains("(PickingMainModule)", page);
            Assert.Contains("SPF2X6-10 SPF 2x6 #2 10ft | 0/80", page);
        }

        [Fact]
        public void AnUnknownTagOrShipmentShowsTheServersMessage()
        {
            using var app = new PickingDevice();
            OpenShipping(app);
            Assert.Contains("No shipments found.", app.Device.Run("type customEntry 99999"));
            // The empty command returns the screen again, and that screen must no longer show
            // Loading... after the failed lookup.
            Assert.DoesNotContain("Loading...", app.Device.Run(""));
            var page = app.Device.Run("type customEntry 7001");
            // With a shipment open, customEntry takes tag numbers, so an unknown tag gets the tag
            // message.
            Assert.Contains("Tag 555555 does not exist.", app.Device.Run("type customEntry 555555"));
        }
    }
}
