using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using MessageBox = Brironix.LumberTrack.Common.UI.Controls.MessageBox;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class QueryTagJobsTests
    {
        static JObject Tag(PickingDevice app, string num) => (JObject)JArray.Parse(app.Server("store/tags")).First(t => (string)t["tagNum"] == num);
        static T OnMain<T>(Func<T> f) { T r = default; DeviceHost.RunOnMain(() => r = f()); return r; }

        // Signs in to the main menu, opens its query bar, types the number and taps the bar's search button.
        static string EnterInQueryBar(PickingDevice app, string tagnum)
        {
            app.SignIn(() => new MainScreenInventory());
            app.Device.Run("tap query");
            app.Device.Run("type SearchEntry " + tagnum);
            return app.Device.Run("tap searchButton");
        }

        // The printer list page as QueryTagInfo.CheckTagPrint opens it when a location has several printers.
        [Fact]
        public void PrintATagOnTheChosenPrinter()
        {
            using var app = new PickingDevice();
            var screen = app.SignIn(() => new QueryTagPrinters(new QueryTagPrinterViewModel("100101", "MAIN", null, true),
                id => MessageBox.Show(new PickingPrintTagViewModel("100101", "MAIN", id).ResultMessage, false, true)));
            Assert.Contains("Main office printer", screen);
            app.Device.Run("select PrintersList 1");
            app.Device.Run("tap ");
            var print = (JObject)JArray.Parse(app.Server("store/prints")).Single();
            Assert.Equal("100101", (string)print["tagnum"]);
            Assert.Equal("ZB02", (string)print["printerid"]);
        }

        // From the tag's info page without CONFIG/SHOWTAGPRINT=YES: no printer is chosen, so the tag's location prints it.
        [Fact]
        public void PrintFromTheTagsInfoOnItsLocationsPrinter()
        {
            using var app = new PickingDevice();
            EnterInQueryBar(app, "100101");
            Assert.Contains("Tag successfully printed.", app.Device.Run("tap Print"));
            Assert.Equal("ZB01", (string)JArray.Parse(app.Server("store/prints")).Single()["printerid"]);
        }

        // No details: Split on the tag's info page; the new tag takes the split pieces and the tag type chosen.
        [Fact]
        public void SplitATagWithoutDetails()
        {
            using var app = new PickingDevice();
            EnterInQueryBar(app, "100102");
            Assert.Contains("split: on", app.Device.Run("tap Split"));
            Assert.DoesNotContain("error:", app.Device.Run("type cboTagTypes HWVOLUME"));
            app.Device.Run("tap split");
            app.Device.Run("type disburseValue 20");
            Assert.Contains("The Tag 100403 has been successfully created", app.Device.Run("tap saveIcon"));
            Assert.Equal(100, (double)Tag(app, "100102")["inventInt"]);
            Assert.Equal(20, (double)Tag(app, "100403")["inventInt"]);
            Assert.Equal("HWVOLUME", (string)Tag(app, "100403")["tagType"]);
        }

        // Details: the calculation page totals the tag's details (80 pieces, 0.8 MBF, 800 lineal feet).
        [Fact]
        public void SplitCalculationTotalsTheTagsDetails()
        {
            using var app = new PickingDevice();
            EnterInQueryBar(app, "100201");
            app.Device.Run("tap Split");
            app.Device.Run("tap detailsLinkButton");
            app.Device.Run("select TagDetailsList 0");
            app.Device.Run("answer Yes");
            var totals = app.Device.Run("back");
            Assert.Contains("mbfOrigValue: 0.800", totals);
            Assert.Contains("feetOrigValue: 800.000", totals);
        }

        // A tag number typed in the main menu's query bar, then Search, opens the tag's info.
        [Fact]
        public void QueryATagFromTheMainMenu()
        {
            using var app = new PickingDevice();
            var info = EnterInQueryBar(app, "100101");
            Assert.Contains("(QueryTagInfo)", info);
            Assert.Contains("lblInventDec: 0.640", info);
            Assert.Contains("lblCat1: KD-HT", info);
            var back = app.Device.Run("back");
            Assert.DoesNotContain("error:", back);
            Assert.Contains("SearchEntry", back);
        }

        // An unknown tag number in the query bar shows the message and stays on the main menu.
        [Fact]
        public void AnUnknownTagNumberShowsTheMessage()
        {
            using var app = new PickingDevice();
            var screen = EnterInQueryBar(app, "999999");
            Assert.Contains("Tag 999999 does not exist.", screen);
            Assert.Contains("(MainScreenInventory)", screen);
        }

        // A split of the whole tag is refused and leaves the tag as it was.
        [Fact]
        public void SplittingTheWholeTagIsRefused()
        {
            using var app = new PickingDevice();
            app.SignIn(() => new ContentPage());
            var msg = OnMain(() =>
            {
                var main = new QueryTagEditViewModel("100103");
                main.SplitValue = "120";
                return new QueryTagSplitPostViewModel(QueryTagSplitOptions.TagSplitOptions.NonDetail, new GetTagSplitNoDetailsViewModel(main.TagNumber, main.TagType), main).SplitMessage;
            });
            Assert.StartsWith("Split quantity must be more than 0", msg);
            Assert.Equal(120, (double)Tag(app, "100103")["inventInt"]);
        }

        // The edit page as QueryTagInfo.OnEditClicked opens it; a detail's pieces edited, then the tag saved.
        [Fact]
        public void EditATagsDetail()
        {
            using var app = new PickingDevice();
            app.SignIn(() => new QueryEditTagMain("100101", false));
            app.Device.Run("tap Edit Details");
            app.Device.Run("select 0 0");
            app.Device.Run("answer Edit");
            app.Device.Run("type piecesValue 77");
            Assert.Contains("2x4 | 8 | #2 | 77", app.Device.Run("tap saveIcon"));
            app.Device.Run("back");
            Assert.Contains("Tag successfully updated.", app.Device.Run("tap [fa-save] Save"));
            Assert.Equal(77, (double)Tag(app, "100101")["details"][0]["pieces"]);
        }

        // The categories page as MainScreenInventory's categories handler opens it for product type LUM; category 1 picked, free-text category 3 typed, free-text category 2 left as Same, and saved.
        [Fact]
        public void ChangeATagsCategoryByProductType()
        {
            using var app = new PickingDevice();
            foreach (var (p, c, v, s) in new[] { ("LUM", "LABEL1", "Grade Stamp", "GRADESTAMP"), ("GRADESTAMP", "KD-HT", "", ""), ("GRADESTAMP", "HT", "", ""),
                ("LUM", "LABEL2", "Mill", "MILL"), ("LUM", "LABEL3", "Treatment", "TREAT") })
                PickingDevice.SetCode(p, c, v, s);
            var screen = app.SignIn(() => new QueryTagCategoriesConfigViewModel("lum".ToUpper(), TagCategConfigOptions.Main).Labels.Any()
                ? new QueryTagCategoriesConfig("lum".ToUpper(), TagCategConfigOptions.Main) : null);
            Assert.Contains("Grade Stamp", screen);
            app.Device.Run("type cboCat1 HT");
            app.Device.Run("type cat3Value CCA");
            app.Device.Run("type customEntry 100101");
            app.Device.Run("tap Go");
            for (int i = 0; i < 50 && (string)Tag(app, "100101")["tagCat1"] != "HT"; i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("HT", (string)Tag(app, "100101")["tagCat1"]);
            Assert.Equal("North Mill", (string)Tag(app, "100101")["tagCat2"]);
            Assert.Equal("CCA", (string)Tag(app, "100101")["tagCat3"]);
        }
    }
}
