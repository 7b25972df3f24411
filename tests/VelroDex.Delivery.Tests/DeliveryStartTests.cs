using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using AndroidDevice;
using Xunit;

namespace VelroDex.Delivery.Tests
{
    [CollectionDefinition("device", DisableParallelization = true)]
    public class DeviceCollection { }

    /// <summary>Delivery started on the device stand-in as Android starts it (its launcher activity), with the VelroDex server stand-in on a free port.</summary>
    [Collection("device")]
    public sealed class DeliveryStartTests : IDisposable
    {
        readonly Process server;
        readonly DeviceSession device = new DeviceSession();
        readonly string url, firstScreen;

        public DeliveryStartTests()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Brironix.sln"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var dll = Path.Combine(root, "stubs", "VelroDexServer", "bin", "Debug", "net10.0", "VelroDexServer.dll");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}/") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(dll) });
            using (var http = new HttpClient())
                for (int i = 0; ; i++)
                    try { http.GetAsync($"http://127.0.0.1:{port}/").Result.EnsureSuccessStatusCode(); break; }
                    catch when (i < 100) { Thread.Sleep(200); }
            url = $"http://127.0.0.1:{port}/VelroDex/Services";
            firstScreen = device.Start(Path.Combine(root, "DeliveryAndroid"), Path.Combine(Path.GetTempPath(), "delivery-tests", Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void StartShowsSignInAndSideMenu()
        {
            Assert.Contains("Sign In (LogonScreen)", firstScreen);
            Assert.Contains("signInButton", firstScreen);
            Assert.Contains("Connection Setup", device.Run("menu"));
        }

        [Fact]
        public void SignInAgainstServerShowsMainMenu()
        {
            device.Run("menu");
            device.Run("select menuList 0");
            device.Run("type url " + url);
            Assert.Contains("The connection was saved.", device.Run("tap saveButton"));
            device.Run("answer OK");
            device.Run("type userName driver");
            var screen = device.Run("type password drive1");
            if (!screen.Contains("MainMenuPage")) screen = device.Run("tap signInButton");
            Assert.Contains("VelroDex Delivery (MainMenuPage)", screen);
            Assert.Contains("Sign Out", device.Run("menu"));
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
        }
    }
}
