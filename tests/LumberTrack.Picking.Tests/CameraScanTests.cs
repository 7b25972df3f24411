using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class CameraScanTests
    {
        // With CONFIG/CAMERA on, the shipping list's scan button asks the camera; the code scanned fills the field and opens that shipment.
        [Fact]
        public void ACameraScanFillsTheShipmentField()
        {
            using var app = new PickingDevice();
            PickingDevice.SetCode("CONFIG", "CAMERA", "YES");
            Assert.Contains("scanButton", app.SignIn(() => new CarrierMobileOrders(new CarrierMobileOrdersViewModel())));
            app.Device.Run("tap scanButton");
            var shipment = app.Device.Run("scan 7001");
            Assert.Contains("(PickingMainModule)", shipment);
            Assert.Contains("SPF2X4-8 SPF 2x4 #2 8ft | 0/240", shipment);
        }
    }
}
