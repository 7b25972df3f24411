/*
 * Starts a DeliveryDevice per test, checks the sign-in screen and the side menu before and after
 * signing in, and checks that Session.Instance yields one object when many threads read it first.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brironix.VelroDex.Delivery.Application;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    /// <summary>
    /// Tests that share the "device" collection run one at a time under xUnit, not in parallel with
    /// each other.
    /// </summary>
    [Collection("device")]
    public class DeliveryStartTests
    {
        [Fact]
        public void StartShowsSignInAndSideMenu()
        {
            using var app = new DeliveryDevice();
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

        [Fact]
        public void ThreadsReadingTheSessionAtFirstAccessAllGetTheSameOne()
        {
            using var app = new DeliveryDevice();
            var instance = typeof(Session).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            for (int round = 0; round < 50; round++)
            {
                // Clearing the private static field makes each of the 50 rounds hit first access
                // again.
                instance.SetValue(null, null);
                using var start = new Barrier(8);
                // The barrier holds all eight tasks until every one arrives, and LongRunning gives
                // each its own thread, so the reads race rather than queue.
                var reads = Enumerable.Range(0, 8).Select(_ => Task.Factory.StartNew(() => { start.SignalAndWait(); return Session.Instance; }, TaskCreationOptions.LongRunning)).ToArray();
                Assert.Single(reads.Select(r => r.Result).Distinct());
            }
        }
    }
}
