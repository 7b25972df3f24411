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
    [Collection("device")]
    public class BatchJobsTests
    {
        // Offline the stored licence flag stays unset; the module page is pushed as BatchPhysicalCount's handler pushes it.
        static string Open(PickingDevice app, Func<Page> page)
        {
            var nav = ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation;
            DeviceHost.RunOnMain(async () => await nav.PushAsync(page()));
            return app.Device.Screen();
        }

        // The page's HHIconEntry fields hold their Entry inside; the text goes in as the keyboard puts it there.
        static void Type(PickingDevice app, string name, string text) =>
            DeviceHost.RunOnMain(() => ((Brironix.LumberTrack.Common.UI.Controls.HHIconEntry)CurrentPage().FindByName(name)).Entry.Text = text);

        static Page CurrentPage() => ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.NavigationStack.Last();

        static string Downloads(PickingDevice app) =>
            Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads);

        [Fact]
        public void Job43_NonTagCountIsStoredAndExportedToDownloads()
        {
            using var app = new PickingDevice();
            Open(app, () => new BatchAddPhysicalCountNonTag(7, "MAIN", new BatchPhysicalCountViewModel(), "JD", true, null));
            Type(app, "entryPctCodeValue", "2X4");
            Type(app, "entryProductValue", "SPF-8");
            Type(app, "subLocValue", "A1");
            Type(app, "entryCountQtyValue", "12");
            app.Device.Run("tap Save");
            var db = DependencyService.Get<ILocalBase>();
            var rows = db.GetAllRows<BatchPhysicalCountTagsProducts>("LumberTrackPicking.db").Where(r => r.PCNumber == 7).ToList();
            Assert.Single(rows);
            Assert.Equal("SPF-8", rows[0].Product);

            DependencyService.Get<IDependencyExportFile>().CreatePCFile("PCNT_00000007.txt", rows, "NonTag");
            var lines = File.ReadAllLines(Path.Combine(Downloads(app), "PCNT_00000007.txt"));
            Assert.StartsWith("V,IM,PCNT,2.0,", lines[0]);
            Assert.Equal("H,00000007,JD,MAIN,", lines[1]);
            Assert.StartsWith("D,2X4,SPF-8,", lines[2]);
        }
    }
}
