/*
 * Drives the picking app's sales-order screens through a scripted device session and checks both
 * the screen text and the server's tag store. Each test opens its own PickingDevice and signs in
 * onto a PickingSalesOrders page that SalesOrdersPage builds. It then issues device commands
 * (select, answer, type, tap), and each command returns the screen text shown afterwards.
 * TagAction runs the line-select, action, tag-entry and Go sequence. Tag reads one tag's staging
 * fields back from the server. The shared "device" collection keeps xUnit from running these
 * classes in parallel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrdersShipmentHeader;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class SalesOrderJobsTests
    {
        // Built as MainScreenInventory's salesOrders button builds it.
        static PickingSalesOrders SalesOrdersPage()
        {
            // The model starts from an empty OrderHeader and gets its real orders from
            // GetOrdHeader, whose result is read synchronously before the page exists.
            var model = new PickingOrderHeaderViewModel(new OrderHeader());
            var root = model.GetOrdHeader().Result;
            model.OrdersList = new ObservableCollection<OrderHeader>(root.SalesOrders.OrderHeader);
            // Due dates are rewritten in place into month/day/year form, which is the format the
            // list rows in BrowseSalesOrders are matched against.
            foreach (var order in model.OrdersList) order.duedate = Convert.ToDateTime(order.duedate).ToString("MM/dd/yyyy");
            return new PickingSalesOrders(model);
        }

        /// <summary>
        /// Signs in and taps the first order in the list, returning that order's details screen.
        /// </summary>
        static string OrderDetails(PickingDevice app)
        {
            app.SignIn(SalesOrdersPage);
            return app.Device.Run("select SalesOrdersList 0");
        }

        /// <summary>
        /// The line index defaults to 0, the first order line. The action name answers the prompt
        /// that selecting the line raises, and the tag is typed into the search entry before Go
        /// submits it.
        /// </summary>
        static string TagAction(PickingDevice app, string action, string tag, int line = 0)
        {
            app.Device.Run("select 0 " + line);
            app.Device.Run("answer " + action);
            app.Device.Run("type SearchEntry " + tag);
            return app.Device.Run("tap Go");
        }

        /// <summary>
        /// Single fails the calling test when the store holds no tag with that number, or more than
        /// one, instead of yielding null.
        /// </summary>
        static JObject Tag(PickingDevice app, string tag) => JArray.Parse(app.Server("store/tags")).OfType<JObject>().Single(t => (string)t["tagNum"] == tag);

        [Fact]
        public void BrowseSalesOrders()
        {
            using var app = new PickingDevice();
            var screen = app.SignIn(SalesOrdersPage);
            Assert.Contains("(PickingSalesOrders)", screen);
            // Each row reads order number | shipment number | customer | due date.
            Assert.Contains("5001 | 7001 | ACME | 03/01/2025", screen);
            Assert.Contains("5002 | 7002 | BAYHOME | 03/05/2025", screen);
            // A tapped order opens and the list keeps its orders; a 16-digit scan is shipment then order.
            Assert.Contains("Ord#:5001", app.Device.Run("select SalesOrdersList 0"));
            Assert.Contains("5002 | 7002 | BAYHOME", app.Device.Run("back"));
            // Both numbers in this scan belong to the second row, so it opens order 5002 without
            // going through the list.
            Assert.Contains("Ord#:5002", app.Device.Run("type customEntry 0000700200005002"));
        }

        [Fact]
        public void SalesOrderDetailsAndSummary()
        {
            using var app = new PickingDevice();
            var screen = OrderDetails(app);
            Assert.True(screen.Contains("(PickingSalesOrderDetails)"), screen);
            Assert.Contains("Shp#: 7001", screen);
            // TOTAL 320 is the sum of the two lines' ordered quantities asserted below, 240 + 80.
            Assert.Contains("MIN:0  MAX:0  TOTAL:320", screen);
            Assert.Contains("SPF 2x4 #2 8ft | 0/240", screen);
            Assert.Contains("SPF 2x6 #2 10ft | 0/80", screen);
        }

        [Fact]
        public void StageThenUnstageATag()
        {
            using var app = new PickingDevice();
            OrderDetails(app);
            var staged = TagAction(app, "Add Tag", "100101");
            Assert.Contains("Tag successfully added.", staged);
            // Staging tag 100101 raises the first line's picked count from 0 to 120 out of 240.
            Assert.Contains("SPF 2x4 #2 8ft | 120/240", staged);
            // The server records the order and shipment the tag was staged to.
            Assert.Equal(5001, (int)Tag(app, "100101")["stageOrdNum"]);
            Assert.Equal(7001, (int)Tag(app, "100101")["stageShpNum"]);
            app.Device.Run("select 0");
            Assert.Contains("Tag: | 100101 | St: | A", app.Device.Run("answer View Tags"));
            app.Device.Run("back");
            // Index 1 targets the second order line, which this tag fills completely.
            Assert.Contains("SPF 2x6 #2 10ft | 80/80", TagAction(app, "Add Tag", "100201", 1));
            var unstaged = TagAction(app, "Delete Tag", "100101");
            Assert.Contains("Tag successfully deleted.", unstaged);
            Assert.Contains("SPF 2x4 #2 8ft | 0/240", unstaged);
            // Unstaging resets the tag's stageOrdNum to 0, the same value as an unstaged tag.
            Assert.Equal(0, (int)Tag(app, "100101")["stageOrdNum"]);
        }

        // A user with ErrorStop=YES gets the refusal as a blocking alert titled with the app's name.
        [Fact]
        public void ARefusedTagStopsAnErrorStopUserOnABlockingAlert()
        {
            using var app = new PickingDevice();
            // Signs in as a different user, whose ErrorStop setting makes refusals appear as
            // dialogs.
            app.SignIn(SalesOrdersPage, "picker", "pick123");
            app.Device.Run("select SalesOrdersList 0");
            app.Device.Run("tap searchButton");
            var alert = TagAction(app, "Add Tag", "100201");
            Assert.Contains("-- dialog: LumberTrack Picking", alert);
            Assert.Contains("does not match order item product", alert);
            // Answering OK dismisses the alert, and no dialog remains on the next screen.
            Assert.DoesNotContain("-- dialog", app.Device.Run("answer OK"));
        }

        [Fact]
        public void WrongTagsAndEmptyOrUnknownOrdersGetTheAppsMessages()
        {
            using var app = new PickingDevice();
            OrderDetails(app);
            // A tag of another product, then an unknown tag: the server's reason is shown and nothing is staged.
            Assert.Contains("does not match order item product", TagAction(app, "Add Tag", "100201"));
            // After the refusal the tag's stageOrdNum is still 0, so the refused add staged
            // nothing.
            Assert.Equal(0, (int)Tag(app, "100201")["stageOrdNum"]);
            Assert.Contains("Tag 999999 does not exist.", TagAction(app, "Add Tag", "999999"));
            // Unstaging a tag that is not staged to the line is refused.
            Assert.Contains("is not staged to order 5001 item 1", TagAction(app, "Delete Tag", "100102"));


            // A second, independent session checks the order-number entry on the list page. Both
            // sessions are disposed at the end of the method.
            using var app2 = new PickingDevice();
            app2.SignIn(SalesOrdersPage);
            // Submitting the entry with no text gives the validation message instead of a lookup.
            Assert.Contains("Please enter a valid Order/Shp Number.", app2.Device.Run("type customEntry"));
            app2.Device.Run("type customEntry 9999");
            Assert.Contains("No order details are available for Order Num: 9999.", app2.Device.Run("tap searchButton"));
        }
    }
}
