using Xunit;

namespace LumberTrack.Picking.Tests
{
    [Collection("device")]
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnTheSignInPageWithItsSideMenu()
        {
            using var app = new PickingDevice();
            Assert.Contains("(LogonScreen)", app.FirstScreen);
            Assert.Contains("(Username)", app.FirstScreen);
            Assert.Contains("(Password)", app.FirstScreen);
            Assert.Contains("logonButton [Sign In]", app.FirstScreen);
            var menu = app.Device.Run("menu");
            Assert.Contains("[0] Connection Setup", menu);
            Assert.Contains("[3] About", menu);
            var about = app.Device.Run("select listView 3");
            Assert.Contains("version: 10.9.1", about);
        }
    }
}
