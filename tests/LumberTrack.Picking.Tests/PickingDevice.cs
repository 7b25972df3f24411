using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Android;
using AndroidDevice;
using Brironix.LumberTrack.Picking;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    [CollectionDefinition("device", DisableParallelization = true)]
    public class DeviceCollection { }

    /// <summary>
    /// The LumberTrack server stand-in on a free loopback port, and the Picking app started on the
    /// device stand-in as Android starts it.
    /// </summary>
    public sealed class PickingDevice : IDisposable
    {
        public static readonly string Root = FindRoot();
        readonly Process server;
        public readonly HttpClient Http = new HttpClient();
        public DeviceSession Device { get; } = new DeviceSession();
        public string Url { get; }
        public string MobileServiceUrl { get; }
        public string FirstScreen { get; }
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "picking-tests", Guid.NewGuid().ToString("N"));

        public PickingDevice()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var dll = Path.Combine(Root, "stubs", "LumberTrackServer", "bin", "Debug", "net10.0", "LumberTrackServer.dll");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}/")
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(dll) });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            Url = $"http://127.0.0.1:{port}/LumberTrack/";
            MobileServiceUrl = $"http://127.0.0.1:{port}/LumberTrackServices/MobileService.asmx";
            for (int i = 0; ; i++)
                try { Http.GetAsync(Url).Result.EnsureSuccessStatusCode(); break; }
                catch when (i < 100) { Thread.Sleep(200); }
            // A new app process starts without the last test's sign-in.
            if (Xamarin.Forms.Application.Current != null)
            {
                Session.Instance.Disconnect();
                Brironix.LumberTrack.Common.Android.Data.Authenticator.Instance.Logoff();
            }
            FirstScreen = Device.Start(Path.Combine(Root, "011_BrironixLumberTrack"), Folder);
        }

        /// <summary>
        /// Points the app at the server, as Connection Setup stores it, then builds the state a
        /// sign-in builds behind the licence check, which the server always refuses: LogonScreen's
        /// own Authorize and SetSessionValues, then the page it opens.
        /// </summary>
        public string SignIn(Func<ContentPage> firstPage, string user = "admin", string password = "admin")
        {
            var app = (App)Xamarin.Forms.Application.Current;
            app.Url = Url;
            app.UrlAlternative = MobileServiceUrl;
            app.Timeout = app.TimeoutAlternative = 30;
            var logon = (LogonViewModel)((MasterDetailPage)app.MainPage).Detail.Navigation.NavigationStack[0].BindingContext;
            logon.UserName = user;
            logon.Password = password;
            bool signedIn = false;
            DeviceHost.RunOnMain(async () =>
            {
                if (signedIn = await logon.Authorize())
                {
                    logon.session.SetSessionValues();
                    new PickingMainClass(firstPage());
                }
            });
            Assert.True(signedIn, "sign-in refused: " + string.Join("; ", DeviceHost.Errors));
            return Device.Screen();
        }

        /// <summary>A code row in the device's configuration database (HHHWET.db), as Settings/Codes Master keeps it.</summary>
        public static void SetCode(string prefix, string code, string val = "", string sequence = "1")
        {
            using var cmd = Brironix.LumberTrack.Common.Android.Data.LocalData.Connection.CreateCommand();
            cmd.CommandText = "INSERT OR REPLACE INTO Code (Prefix, Code, Val, Sequence) VALUES (@p, @c, @v, @s)";
            cmd.Parameters.AddWithValue("@p", prefix); cmd.Parameters.AddWithValue("@c", code);
            cmd.Parameters.AddWithValue("@v", val); cmd.Parameters.AddWithValue("@s", sequence);
            cmd.ExecuteNonQuery();
        }

        /// <summary>An element and all its logical descendants.</summary>
        public static System.Collections.Generic.IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));

        /// <summary>A plain GET of the server's store, e.g. "files" or "store/prints".</summary>
        public string Server(string path) => Http.GetStringAsync($"{new Uri(Url).GetLeftPart(UriPartial.Authority)}/{path}").Result;

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
            Http.Dispose();
        }

        static string FindRoot()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Brironix.sln"))) return d.FullName;
            throw new DirectoryNotFoundException("Brironix.sln");
        }
    }
}
