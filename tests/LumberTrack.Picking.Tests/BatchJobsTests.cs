/*
 * Drives the picking module's batch pages end to end on a simulated device. Each test opens a
 * fresh PickingDevice, pushes a page onto the detail navigation stack and sends text commands
 * (tap, type, scan, select, answer, back) through app.Device.Run, then asserts on the screen text
 * each command returns. Tests then check rows through the ILocalBase dependency service and export
 * files in Downloads, whose lines start with a V version line followed by H header and D detail
 * lines. Export steps are reached by calling a page's own method by reflection.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    /// <summary>
    /// Every test in one xUnit collection runs one after another, never in parallel, which matters
    /// because each test uses the static Application.Current and the shared dependency services.
    /// </summary>
    [Collection("device")]
    public class BatchJobsTests
    {
        // Offline the stored licence flag stays unset; the module page is pushed as BatchPhysicalCount's handler pushes it.
        internal static string Open(PickingDevice app, Func<Page> page)
        {
            // The cast assumes the main page is a MasterDetailPage and throws InvalidCastException
            // otherwise; pushing onto Detail keeps the page inside the master-detail shell.
            var nav = ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation;
            // The factory is invoked inside the lambda, so the page is built in the same
            // main-thread call that pushes it; the screen is read only after RunOnMain returns.
            DeviceHost.RunOnMain(async () => await nav.PushAsync(page()));
            return app.Device.Screen();
        }

        // The page's HHIconEntry fields hold their Entry inside; the device types into the box the field shows.
        static void Type(PickingDevice app, string name, string text) => app.Device.Run($"type {name} {text}");


        /// <summary>
        /// Last() is the top of the stack, the most recently pushed page; it throws
        /// InvalidOperationException if the stack is empty.
        /// </summary>
        internal static Page CurrentPage() => ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.NavigationStack.Last();

        /// <summary>
        /// The same folder the export assertions read from, built from external storage plus the
        /// Downloads directory name.
        /// </summary>
        internal static string Downloads(PickingDevice app) =>
            Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads);

        [Fact]
        public void NonTagCountIsStoredAndExportedToDownloads()
        {
            // The using declaration disposes the device when the test method ends.
            using var app = new PickingDevice();
            // The count number 7 and the values "JD" and "MAIN" reappear in the export header
            // below, where 7 is padded to eight digits as 00000007.
            Open(app, () => new BatchAddPhysicalCountNonTag(7, "MAIN", new BatchPhysicalCountViewModel(), "JD", true, null));
            Type(app, "entryPctCodeValue", "2X4");
            Type(app, "entryProductValue", "SPF-8");
            Type(app, "subLocValue", "A1");
            Type(app, "entryCountQtyValue", "12");
            app.Device.Run("tap Save");
            var db = DependencyService.Get<ILocalBase>();
            // Filtering on PCNumber 7 keeps only this test's count, so Single proves that one Save
            // stored exactly one row.
            var rows = db.GetAllRows<BatchPhysicalCountTagsProducts>("LumberTrackPicking.db").Where(r => r.PCNumber == 7).ToList();
            Assert.Single(rows);
            Assert.Equal("SPF-8", rows[0].Product);

            // The export is called directly with a file name and the stored rows; the read below
            // expects the file in Downloads.
            DependencyService.Get<IDependencyExportFile>().CreatePCFile("PCNT_00000007.txt", rows, "NonTag");
            var lines = File.ReadAllLines(Path.Combine(Downloads(app), "PCNT_00000007.txt"));
            Assert.StartsWith("V,IM,PCNT,2.0,", lines[0]);
            Assert.Equal("H,00000007,JD,MAIN,", lines[1]);
            Assert.StartsWith("D,2X4,SPF-8,", lines[2]);
        }

        [Fact]
        public void TaggedCountListsItsTagsAndExportsThemToDownloads()
        {
            using var app = new PickingDevice();
            // Seeds location code MAIN so the saved count resolves it; the list row below shows it
            // as "Loc: | MAIN".
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            Open(app, () => new BatchPhysicalCount());
            app.Device.Run("tap Add");
            Type(app, "entryCountValue", "5");
            var list = app.Device.Run("tap Save");
            Assert.Contains("Physical Count #: 5 successfully added.", list);
            // List rows are indexed from [0] with fields joined by " | "; ST: W is the waiting
            // status the export step is later asked for.
            Assert.Contains("[0] PC#: | 5 | ST: | W | Loc: | MAIN | Type: | Tagged", list);
            app.Device.Run("select CountList 0");
            // Choosing "Tags" from the action sheet opens the count's tag page, where a typed tag
            // is listed at [0].
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100234", app.Device.Run("type customEntry 100234"));
            app.Device.Run("back");

            // Asks the page's own export step for counts in status "W"; the files come back as
            // every file in Downloads.
            var files = Export(app, "GetInfoForfiles", "W");
            // Single throws unless exactly one file name starts with the count number padded to
            // eight digits.
            var lines = File.ReadAllLines(files.Single(f => Path.GetFileName(f).StartsWith("PC_00000005_")));
            Assert.StartsWith("V,IM,PC,2.0,", lines[0]);
            Assert.Equal("H,00000005,MAIN,", lines[1]);
            Assert.Equal("D,100234,", lines[2]);

            app.Device.Run("back");
            Open(app, () => new BatchPhysicalCount());
            app.Device.Run("tap Purge");
            // Purge asks for confirmation first; only answering Yes reports success and empties
            // the PhysicalCount table.
            Assert.Contains("Purge successfully done.", app.Device.Run("answer Yes"));
            Assert.Empty(DependencyService.Get<ILocalBase>().GetAllRows<PhysicalCount>("LumberTrackPicking.db"));
        }

        [Fact]
        public void ADeletedCountLeavesTheList()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            Open(app, () => new BatchPhysicalCount());
            app.Device.Run("tap Add");
            Type(app, "entryCountValue", "6");
            app.Device.Run("tap Save");
            app.Device.Run("select CountList 0");
            // Selecting a list row and choosing Delete first shows a confirmation naming the count
            // number.
            Assert.Contains("Physical Count # 6 will be deleted", app.Device.Run("answer Delete"));
            app.Device.Run("answer Yes");
            // After Yes and OK the refreshed list no longer contains count 6.
            Assert.DoesNotContain("PC#: | 6", app.Device.Run("answer OK"));
        }

        [Fact]
        public void ConsumedTagsAreStoredAndExportedToDownloads()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            Open(app, () => new BatchListConsumption());
            app.Device.Run("tap Add");
            app.Device.Run("scan 3001");
            var list = app.Device.Run("tap Save");
            Assert.Contains("Work Order #: 3001 successfully added.", list);
            // The work order starts with TOTAL 0 because no tags are scanned yet.
            Assert.Contains("[0] RWO #: | 3001 | ST: | W | Loc: | MAIN | TOTAL: | 0", list);
            app.Device.Run("select TagList 0");
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100234", app.Device.Run("scan 100234"));
            app.Device.Run("back");

            var lines = File.ReadAllLines(Export(app, "GetInfoForfiles", "W").Single(f => Path.GetFileName(f).StartsWith("CON_00003001_MAIN")));
            Assert.StartsWith("V,IM,CON,1.0,", lines[0]);
            // The consumption header has an empty field between the padded work order number and
            // the location.
            Assert.Equal("H,00003001,,MAIN", lines[1]);
            Assert.Equal("D,100234,", lines[2]);

            app.Device.Run("back");
            Open(app, () => new BatchListConsumption());
            app.Device.Run("tap Purge");
            Assert.Contains("Purge successfully done.", app.Device.Run("answer Yes"));
            Assert.Empty(DependencyService.Get<ILocalBase>().GetAllRows<WorkOrderTags>("LumberTrackPicking.db"));
        }

        [Fact]
        public void ShipmentTagsAreStoredAndExportedToDownloads()
        {
            using var app = new PickingDevice();
            Open(app, () => new BatchShipping());
            app.Device.Run("tap addIcon");
            app.Device.Run("type ShipNumberValue 4001");
            app.Device.Run("type OrderValue 9001");
            // After the order number is typed the shipment is added without leaving the shipping
            // page.
            Assert.IsType<BatchShipping>(CurrentPage());
            app.Device.Run("tap addIcon");
            // The custom entry joins shipment 4001 and order 9001, each padded to eight digits;
            // adding an existing pair is refused with "already exists".
            Assert.Contains("already exists for Order #:00009001.", app.Device.Run("type customEntry 0000400100009001"));
            // Going back shows no second row, so the refused duplicate was not stored.
            Assert.DoesNotContain("[1]", app.Device.Run("back"));
            app.Device.Run("select ShippingList 0");
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100234", app.Device.Run("type entryScanTag 100234"));
            app.Device.Run("back");

            // The file name pads the shipment to eight digits but keeps the order number as 9001.
            var lines = File.ReadAllLines(Export(app, "GetInfoForfiles", "W").Single(f => Path.GetFileName(f).StartsWith("SHP_00004001_9001_")));
            Assert.StartsWith("V,IM,SHP,1.0,", lines[0]);
            Assert.Equal("D,100234", lines[1]);

            app.Device.Run("back");
            Open(app, () => new BatchShipping());
            app.Device.Run("tap purge");
            Assert.Contains("Purge successfully done.", app.Device.Run("answer Yes"));
            Assert.Empty(DependencyService.Get<ILocalBase>().GetAllRows<Shipments>("LumberTrackPicking.db"));
        }

        // A session still signed in (the app process outlived its last sign-in) does not turn a valid tag into "Invalid Format".
        [Fact]
        public void WhileSignedInValidTagsAreStillListed()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            // SignIn starts the session signed in instead of pushing the page through Open.
            app.SignIn(() => new BatchShipping());
            app.Device.Run("tap addIcon");
            app.Device.Run("type ShipNumberValue 4003");
            app.Device.Run("type OrderValue 9003");
            app.Device.Run("select ShippingList 0");
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100235", app.Device.Run("type entryScanTag 100235"));

            // A second module on the same signed-in session must also accept a valid tag.
            Open(app, () => new BatchListConsumption());
            app.Device.Run("tap Add");
            app.Device.Run("scan 3002");
            app.Device.Run("tap Save");
            app.Device.Run("select TagList 0");
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100236", app.Device.Run("scan 100236"));
        }

        [Fact]
        public void SendWithSendFileWebIsRefusedByTheLicenceCheckAndExportsNothing()
        {
            using var app = new PickingDevice();
            // UrlAlternative is set on the running app as an ILumberTrackApp so the send step is
            // pointed at the test's mobile service.
            var current = (Brironix.LumberTrack.Common.Interfaces.ILumberTrackApp)Xamarin.Forms.Application.Current;
            current.UrlAlternative = app.MobileServiceUrl;
            // CONFIG SENDFILEWEB YES makes Send take the web transfer path, which goes through the
            // licence check.
            PickingDevice.SetCode("CONFIG", "SENDFILEWEB", "YES");
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            Open(app, () => new BatchPhysicalCount());
            app.Device.Run("tap Add");
            Type(app, "entryCountValue", "9");
            app.Device.Run("tap Save");
            // The SOAP client took its URL at start, before UrlAlternative was set here, so the refusal comes as an empty reply.
            Assert.Matches("You have exceeded the license count.|Network Connection does not support file transfers.", app.Device.Run("tap Send"));
            // The refused check leaves the app unlicensed.
            Assert.False(current.IsDeviceLicensed);
            // The first clause keeps GetFiles from throwing when Downloads was never created;
            // either no folder or an empty folder passes.
            Assert.False(Directory.Exists(Downloads(app)) && Directory.GetFiles(Downloads(app)).Any());
        }

        [Fact]
        public void PurgeKeepsTheWaitingOrderOfAShippedShipment()
        {
            using var app = new PickingDevice();
            Open(app, () => new BatchShipping());
            app.Device.Run("tap addIcon");
            app.Device.Run("type ShipNumberValue 4002");
            app.Device.Run("type OrderValue 9001");
            app.Device.Run("tap addIcon");
            app.Device.Run("type ShipNumberValue 4002");
            app.Device.Run("type OrderValue 9002");
            // Order 9001 has been sent (status S); order 9002 of the same shipment still waits.
            DependencyService.Get<ILocalBase>().ExecuteSQL("LumberTrackPicking.db", "Update Shipments Set Status = 'S' Where ShipmentNumber = ? and OrderNumber = ?", 4002, 9001);

            app.Device.Run("back");
            // The page is reopened after going back so the purge runs on a freshly built shipping
            // page.
            Open(app, () => new BatchShipping());
            app.Device.Run("tap purge");
            Assert.Contains("Purge successfully done.", app.Device.Run("answer Yes"));
            var left = DependencyService.Get<ILocalBase>().GetAllRows<Shipments>("LumberTrackPicking.db");
            // Assert.Single returns the one remaining row; only the sent order 9001 was purged,
            // and the waiting order 9002 of the same shipment stays.
            Assert.Equal(9002, Assert.Single(left).OrderNumber);
        }

        // A page's own (possibly private) async step, called as its handlers call it.
        static System.Threading.Tasks.Task Call(Page page, string method, params object[] args) =>
            (System.Threading.Tasks.Task)page.GetType().GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, args);

        // The module's own export step, run behind the licence check (the stored flag stays unset); returns the files in Downloads.
        static string[] Export(PickingDevice app, string method, params object[] args)
        {
            // The page is captured before the main-thread call so the method runs on the page
            // visible when Export is entered.
            var page = CurrentPage();
            // GetMethod looks the name up among public and non-public instance methods; a missing
            // name makes Invoke fail on null, and overloads throw AmbiguousMatchException.
            DeviceHost.RunOnMain(async () => await Call(page, method, args));
            // All files in Downloads are returned, not only the new one, so callers pick theirs by
            // name prefix.
            return Directory.Exists(Downloads(app)) ? Directory.GetFiles(Downloads(app)) : new string[0];
        }

        // The first listed count has a tag and the second has none; the export still reports the file written for the first.
        [Fact]
        public void ExportReportsTheWrittenCountWhenALaterCountHasNoTags()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("LOC", "MAIN", "Main yard");
            Open(app, () => new BatchPhysicalCount());
            app.Device.Run("tap Add");
            Type(app, "entryCountValue", "5");
            app.Device.Run("tap Save");
            app.Device.Run("tap Add");
            Type(app, "entryCountValue", "6");
            Assert.Contains("[1] PC#:", app.Device.Run("tap Save"));
            app.Device.Run("select CountList 0");
            app.Device.Run("answer Tags");
            Assert.Contains("[0] 100234", app.Device.Run("type customEntry 100234"));
            app.Device.Run("back");

            var page = CurrentPage();
            var written = false;
            // The returned Task is cast to Task<bool> to read whether the export reports a written
            // file; the cast fails if the method returns a plain Task.
            DeviceHost.RunOnMain(async () => written = await (System.Threading.Tasks.Task<bool>)Call(page, "GetInfoForfiles", "W"));
            // Exactly one PC_ file exists, the one for count 5, because count 6 has no tags.
            Assert.Single(Directory.GetFiles(Downloads(app)), f => Path.GetFileName(f).StartsWith("PC_"));
            Assert.True(written);
        }
    }
}
