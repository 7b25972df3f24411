using Xunit;

namespace VelroDex.Delivery.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so only one test at a time drives the
    /// shared app instance.
    /// </summary>
    [Collection("device")]
    public class DeliveryStartTests
    {
        [Fact]
        public void StartShowsSignInAndSideMenu()
        {
            using var app = new DeliveryDevice();
            // A fresh device with no sign-in opens on the logon page, and its side menu already
            // offers Connection Setup.
            Assert.Contains("Sign In (LogonScreen)", app.FirstScreen);
            Assert.Contains("signInButton", app.FirstScreen);
            Assert.Contains("Connection Setup", app.Device.Run("menu"));
        }

        [Fact]
        public void SignInAgainstServerShowsMainMenu()
        {
            using var app = new DeliveryDevice();
            Assert.Contains("VelroDex Delivery (MainMenuPage)", app.SignIn());
            Assert.Contains("Sign Out", app.Device.Run("menu"));
        }
    }
}
