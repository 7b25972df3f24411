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
    public sealed class DeliveryDevice : IDisposable
    {
        readonly Process server;
        readonly string serverRoot;
        public readonly HttpClient Http = new HttpClient();
        public DeviceSession Device { get; } = new DeviceSession();
        public string Url { get; }
        public string FirstScreen { get; }

        public DeliveryDevice()
        {
            // Each start is a fresh process on a phone: the session singleton of an earlier start goes.
            typeof(Brironix.VelroDex.Delivery.Application.Session).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Brironix.sln"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var dll = Path.Combine(root, "stubs", "VelroDexServer", "bin", "Debug", "net10.0", "VelroDexServer.dll");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}/") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(dll) });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            serverRoot = $"http://127.0.0.1:{port}/";
            for (int i = 0; ; i++)
                try { Http.GetAsync(serverRoot).Result.EnsureSuccessStatusCode(); break; }
                catch when (i < 100) { Thread.Sleep(200); }
            Url = serverRoot + "VelroDex/Services";
            FirstScreen = Device.Start(Path.Combine(root, "DeliveryAndroid"), Path.Combine(Path.GetTempPath(), "delivery-tests", Guid.NewGuid().ToString("N")));
        }

        /// <summary>Saves the server's URL in Connection Setup and signs in from the sign-in page, as a user does; returns the screen after.</summary>
        public string SignIn(string user = "driver", string password = "drive1")
        {
            Device.Run("menu");
            Device.Run("select menuList 0");
            Device.Run("type url " + Url);
            Assert.Contains("The connection was saved.", Device.Run("tap saveButton"));
            Device.Run("answer OK");
            Device.Run("type userName " + user);
            var screen = Device.Run("type password " + password);
            return screen.Contains("MainMenuPage") ? screen : Device.Run("tap signInButton");
        }

        /// <summary>Opens an item of the side menu; returns the screen after.</summary>
        public string Menu(string item)
        {
            Device.Run("menu");
            return Device.Run("select menuList " + item);
        }

        /// <summary>A plain GET of the server's store, e.g. "store/notes".</summary>
        public string Server(string path) => Http.GetStringAsync(serverRoot + path).Result;

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
            Http.Dispose();
        }
    }
}
