using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class ConsumptionReceivingJobsTests
    {
        // The work order page as MainScreenInventory's consumption search builds it: a number is looked up, none starts a new order.
        static ConsumptionMainModule WorkOrderPage(double wo)
        {
            // The LOC/MAIN code row is written before the view model is built;
            // AWorkOrderOpensAndANewOneIsCreated later types MAIN into cboLoc.
            PickingDevice.SetCode("LOC", "MAIN");
            var vm = new ConsumptionMainModuleViewModule();
            // Zero means no order: the header is validated for a new one. Otherwise the number is
            // set and the lookup is waited on, so the page is built only after the order's data
            // has loaded.
            if (wo != 0) { vm.WOnum = wo; vm.GetWorOrderInfo().Wait(); }
            else vm.ValidateListOrderHeader();
            return new ConsumptionMainModule(vm);
        }

        // The receiving page as MainScreenInventory's receiving button builds it: the open receipts are read first.
        static ReceivingPage ReceiptsPage()
        {
            var vm = new ReceivingViewModel();
            // Waiting here fills the receipts list before ReceivingPage binds to it.
            vm.GetReceiptsAsync().Wait();
            return new ReceivingPage(vm);
        }

        /// <summary>
        /// Compares each object's field, read as a string, with value.ToString(), so the int 9003
        /// matches "9003". Single throws when no object or more than one object matches, which
        /// fails the test.
        /// </summary>
        static JObject Find(PickingDevice app, string store, string key, object value) =>
            JArray.Parse(app.Server("store/" + store)).OfType<JObject>().Single(o => (string)o[key] == value.ToString());

        [Fact]
        public void AWorkOrderOpensAndANewOneIsCreated()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(0));
            app.Device.Run("type cboLoc MAIN");
            app.Device.Run("type entryRefValue RUN-C");
            // A new order first asks for confirmation; the order is created only after "answer
            // Yes".
            Assert.Contains("Information will be saved", app.Device.Run("tap saveIcon"));
            var saved = app.Device.Run("answer Yes");
            Assert.Contains("toast: Work Order 9003 successfully created.", saved);
            Assert.Contains("Entry: \"9003\"", saved);
            var open = app.Device.Run("type entryWOValue 9001");
            Assert.Contains("Entry: \"9001\"", open);
            Assert.Contains("Entry: \"RUN-A\"", open);
            var wo = Find(app, "workOrders", "rwoNum", 9003);
            Assert.Equal("MAIN", (string)wo["loc"]);
            Assert.Equal("RUN-C", (string)wo["mfgRef"]);
            // Both dates are stored with a zero time of day, because no time is chosen on this
            // page.
            Assert.EndsWith(" 00:00:00", (string)wo["prodDate"]);
            Assert.EndsWith(" 00:00:00", (string)wo["requiredDate"]);
        }

        [Fact]
        public void AConsumedTagCountsOnTheWorkOrderAndLeavesTheInventory()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(9001));
            // btnTags opens the tag count at 0; one scan raises it to 1, and the server marks that
            // tag consumed (status C) against 9001.
            Assert.Contains("Tags consumed: 0", app.Device.Run("tap btnTags"));
            var screen = app.Device.Run("scan 100101");
            Assert.Contains("Tags consumed: 1", screen);
            Assert.Contains("Tag: 100101", screen);
            var tag = Find(app, "tags", "tagNum", "100101");
            Assert.Equal("C", (string)tag["tagStatus"]);
            Assert.Equal("9001", (string)tag["consumedWorkOrder"]);
        }

        [Fact]
        public void AutoTagReuseIsSwitchedOnForTheWorkOrder()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(9001));
            Assert.Contains("toast: Auto tag reuse is on for work order 9001.", app.Device.Run("tap autoTagIcon"));
            Assert.True((bool)Find(app, "workOrders", "rwoNum", 9001)["autoTagReuse"]);
        }

        [Fact]
        public void AWorkOrderIsCompletedOnTheDateChosen()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(9001));
            Assert.Contains("complete work order 9001", app.Device.Run("tap btnCmpl"));
            // The date typed and the time picked are joined into one completion value, 2025-03-01
            // + 14:30 giving "2025-03-01 14:30:00".
            app.Device.Run("type completeDate 2025-03-01");
            app.Device.Run("tap timePicker");
            Assert.Contains("TimePicker: 14:30", app.Device.Run("answer 14:30"));
            var back = app.Device.Run("tap saveIcon");
            Assert.Contains("toast: Work Order successfully completed", back);
            Assert.Contains("(ConsumptionMainModule)", back);
            var wo = Find(app, "workOrders", "rwoNum", 9001);
            Assert.Equal("C", (string)wo["rwoStatus"]);
            Assert.Equal("2025-03-01 14:30:00", (string)wo["completionDate"]);
        }

        [Fact]
        public void OpenReceiptsAreListedFoundByNumberAndFiltered()
        {
            using var app = new PickingDevice();
            var list = app.SignIn(ReceiptsPage);
            // Receipt 3003 is missing from the default list; it appears only when the list is
            // filtered by location WEST and status Received.
            Assert.Contains("[0] 3001 | PINESUP | 4001", list);
            Assert.Contains("[1] 3002 | PINESUP | 4002", list);
            Assert.DoesNotContain("3003 |", list);
            Assert.Contains("Label pONumberValue: 4002", app.Device.Run("type customEntry 3002"));
            // Typing 3002 opened that receipt's detail; back returns to the list before the filter
            // is used.
            app.Device.Run("back");
            app.Device.Run("tap [fa-filter] Advanced Search");
            app.Device.Run("type cboStatus Inbound");
            var filtered = app.Device.Run("tap searchIcon");
            Assert.Contains("[0] 3002 | PINESUP | 4002", filtered);
            Assert.DoesNotContain("3001 |", filtered);
            app.Device.Run("tap [fa-filter] Advanced Search");
            app.Device.Run("type locValue WEST");
            app.Device.Run("type cboStatus Received");
            Assert.Contains("[0] 3003 | PINESUP | 4003", app.Device.Run("tap searchIcon"));
        }

        [Fact]
        public void AReceivedQuantityIsStoredAndReadBack()
        {
            using var app = new PickingDevice();
            app.SignIn(ReceiptsPage);
            // The first select opens receipt 3001 and the second picks its first item. Answering
            // 120 stores that quantity and moves the prompt to the next item, and Cancel ends the
            // prompts. The receipt then has status I.
            app.Device.Run("select 0");
            Assert.Contains("Enter quantity for SPF 2x6 #2 10ft", app.Device.Run("select 0"));
            Assert.Contains("Enter quantity for SPF 2x4 #2 8ft", app.Device.Run("answer 120"));
            Assert.Contains("SPF 2x6 #2 10ft | SPF 2x6 #2 10ft | 400 4 / 120 0", app.Device.Run("answer Cancel"));
            var receipt = Find(app, "receipts", "rcvNum", 3001);
            Assert.Equal("I", (string)receipt["rcvStatus"]);
            Assert.Equal(120, (double)receipt["items"][0]["receivedInt"]);
        }

        [Fact]
        public void AnUnknownOrCompletedWorkOrderIsNotOpened()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(9001));
            // An unknown number sets resultOK false, sets the message and resets WOnum to 0; the
            // completed order 9002 is flagged Completed and also gives resultOK false.
            var unknown = new ConsumptionMainModuleViewModule { WOnum = 12345 };
            unknown.GetWorOrderInfo().Wait();
            Assert.False(unknown.resultOK);
            Assert.Equal("Work order 12345 does not exist.", unknown.ErrorMessage);
            Assert.Equal(0, unknown.WOnum);
            var completed = new ConsumptionMainModuleViewModule { WOnum = 9002 };
            completed.GetWorOrderInfo().Wait();
            Assert.True(completed.Completed);
            Assert.False(completed.resultOK);
        }

        [Fact]
        public void AnUnknownOrConsumedTagIsRefusedAndTheCountStays()
        {
            using var app = new PickingDevice();
            app.SignIn(() => WorkOrderPage(9001));
            app.Device.Run("tap btnTags");
            // 100102 is consumed first, making the count 1. Both the unknown tag and the second
            // try of 100102 are refused, so the count stays 1.
            app.Device.Run("type Tag 100102");
            var unknown = app.Device.Run("type Tag 999999");
            Assert.Contains("toast: Tag 999999 does not exist.", unknown);
            Assert.Contains("Tags consumed: 1", unknown);
            var again = app.Device.Run("type Tag 100102");
            Assert.Contains("toast: Tag 100102 is not available (status C).", again);
            Assert.Contains("Tags consumed: 1", again);
        }

        [Fact]
        public void ACompletedReceiptIsNotOpenedFromItsNumber()
        {
            using var app = new PickingDevice();
            app.SignIn(ReceiptsPage);
            var screen = app.Device.Run("type customEntry 3003");
            Assert.Contains("(ReceivingPage)", screen);
            // The expected toast is read from the app's resources, so the test follows the
            // resource's wording.
            Assert.Contains("toast: " + Xamarin.Forms.Application.Current.Resources["RcvCompleted"], screen);
        }

        // Confirming the receipt field while it is empty, with no camera scan set, asks for a receipt number.
        [Fact]
        public void AnEmptyReceiptNumberIsAskedFor()
        {
            using var app = new PickingDevice();
            app.SignIn(ReceiptsPage);
            var screen = app.Device.Run("type customEntry");
            Assert.Contains("toast: " + Xamarin.Forms.Application.Current.Resources["PleaseEnterRcvOrder"], screen);
        }
    }
}
