using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.WebServices.Interfaces;
using Xamarin.Essentials;
using Brironix.VelroDex.Common.UI;
using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;
using System.Linq;

namespace Brironix.VelroDex.Delivery.Objects
{
    /// <summary>
    /// The journey kept on the device and its next stop, for the pages that bind to it; stop changes go
    /// to the server when it can be reached and are kept locally either way.
    /// </summary>
    public class JourneyAwareBindingContext : INotifyPropertyChanged
    {
        readonly VelroDexDeliveryLocalDB localDB = new VelroDexDeliveryLocalDB();
        MobileJourneyHeader journey;
        MobileJourneyStop stop;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;

        public JourneyAwareBindingContext() { Load(); }
        void Load()
        {
            journey = localDB.GetJourney().Result;
            stop = journey == null ? null : localDB.GetNextAvailableJourneyStop().Result;
            // Back at the branch (or with no stop left) the journey is over: once its stops went to the server it leaves the device.
            if (journey != null && (stop == null || stop.IsReturnToBranchStop && stop.HasArrived) && !localDB.GetUnsentJourneyStops(DeliveryApp.Instance.LocalDatabaseName).Result.Any())
            { localDB.DeleteJourney().Wait(); journey = null; stop = null; }
        }

        public bool HasJourney => journey != null;
        public MobileJourneyHeader GetCurrentJourney() => journey;
        public MobileJourneyStop CurrentJourneyStop => stop;
        public int CurrentJourneyStopNumber => stop?.StopNumber ?? 0;
        public bool CanChangeStatus => !HasJourney || stop != null;
        public bool IsNetworkAvailable => Connectivity.NetworkAccess == NetworkAccess.Internet;
        /// <summary>The text of the start button: start a journey, or arrive at / depart from the next stop.</summary>
        public string StartJourney => !HasJourney ? "Start " + DeliveryApp.Instance.JourneyNaming
            : stop?.ActualArrivalTime == null ? "Arrive" : "Depart";

        /// <summary>The text of the journey details button.</summary>
        public string JourneyDetails => DeliveryApp.Instance.JourneyNaming + " Details";

        public void Update()
        {
            Load();
            foreach (var p in new[] { nameof(HasJourney), nameof(CurrentJourneyStop), nameof(CanChangeStatus), nameof(StartJourney) })
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
            Updated?.Invoke(this, EventArgs.Empty);
        }

        IJourneyService Online => DeliveryApp.Instance.GetSession().IsConnected && IsNetworkAvailable ? DeliveryApp.Instance.GetSession().GetService<IJourneyService>() : null;

        /// <summary>Updates a stop of the journey numbered <paramref name="journeyNumber"/>; the journey is kept on the device from its first stop update (its start) on.</summary>
        public async Task UpdateStop(string journeyNumber, MobileJourneyStop journeyStop, bool sendDocuments)
        {
            var service = Online;
            if (journey?.JourneyNumber.ToString() != journeyNumber && service != null && !(service is VelroDexDeliveryLocalDB))
            {
                var started = await service.GetMobileJourneyByJourneyNumber(journeyNumber, null, await localDB.GetBranches(), DeliveryApp.Instance.ExternalDocumentName);
                if (started != null) { await localDB.DeleteJourney(); await localDB.SaveJourney(started); journey = started; }
            }
            await UpdateStop(journeyStop, sendDocuments);
        }
        public async Task UpdateStop(MobileJourneyStop journeyStop, bool sendDocuments)
        {
            var service = Online;
            journeyStop.Send = service != null;
            if (service != null && !(service is VelroDexDeliveryLocalDB))
                await service.UpdateMobileJourneyStopTimes(journeyStop, () => { journeyStop.Send = false; return Task.FromResult(journeyStop); });
            await localDB.UpdateMobileJourneyStopTimes(journeyStop, null);
            // The stop's times are read back from its journey lines.
            var local = Xamarin.Forms.DependencyService.Get<Common.ILocalBase>();
            foreach (var line in journey?.JourneyDetails?.Where(l => l.JourneyStopID == journeyStop.JourneyStopID).ToList() ?? new List<MobileJourneyLine>())
            {
                line.ActualArrival = journeyStop.ActualArrivalTime; line.ActualDeparture = journeyStop.ActualDepartureTime;
                local.Update(DeliveryApp.Instance.LocalDatabaseName, line);
            }
            if (sendDocuments && service != null) await SendImageStatusLocation.SendAll();
            Update();
        }

        /// <summary>Saves the stops' new order; <paramref name="originalStops"/> are the stops as they were before the reorder.</summary>
        public async Task UpdateStopsOrder(IEnumerable<MobileJourneyStop> stops, IEnumerable<MobileJourneyStop> originalStops = null)
        {
            var service = Online;
            if (service != null && !(service is VelroDexDeliveryLocalDB))
                await service.UpdateStopsOrder(stops, () => Task.FromResult(stops));
            await localDB.UpdateStopsOrder(stops, null);
        }

        public Task<bool> UpdateTransactionStatus(IEnumerable<MobileJourneyStopTransaction> transactions) => localDB.UpdateTransactionStatus(transactions);

        /// <summary>The network is gone: the session goes on with the local services.</summary>
        public Task SafeOutageAsync() => Task.Run(() => DeliveryApp.Instance.GetSession().InitializeLocalServices());
    }

    public static class OrderConfirmationExtensions
    {
        /// <summary>
        /// Sends the status in <paramref name="json"/> through <paramref name="instance"/> (the session's service goes through
        /// the app's status rules); Item1 is the server's message ("" when done), Item2 marks a network error.
        /// </summary>
        public static async Task<Tuple<string, bool>> SendOrderStatus(this IOrderConfirmation instance, string json, int timeout, bool status, bool changeAlreadyAsked)
        {
            var orderStatus = Newtonsoft.Json.JsonConvert.DeserializeObject<OrderStatus>(json);
            var app = DeliveryApp.Instance;
            var session = app.GetSession();
            var send = instance == session.GetService<IOrderConfirmation>()
                ? app.SetOrderStatus(orderStatus, "Ommit", changeAlreadyAsked)
                : instance.SetOrderStatus(session.UserID, app.ApplicationCode, session.AuthenticationToken, orderStatus, status);
            if (await Task.WhenAny(send, Task.Delay(TimeSpan.FromSeconds(Math.Max(timeout, 1)))) != send)
                return Tuple.Create("The server did not answer in time.", true);
            // No network (the services throw WebException, wrapped by the status rules' .Result) is a network error, not a fault.
            if (send.IsFaulted && send.Exception.GetBaseException() is System.Net.WebException)
                return Tuple.Create("The server could not be reached.", true);
            var reply = await send;
            return Tuple.Create(string.Equals(reply, "Ok", StringComparison.OrdinalIgnoreCase) ? string.Empty : reply, false);
        }
    }

    public class MobileNotesChangedEventArgs : EventArgs
    {
        public MobileNotesChangedEventArgs(MobileNote newMobileNote) { NewMobileNote = newMobileNote; }
        public MobileNote NewMobileNote { get; }
    }

    /// <summary>A row of the Unsent Items tabs.</summary>
    public class UnsentItem
    {
        public int ColOrderNum { get; set; }
        public string Column01Val { get; set; }
        public string Column02Val { get; set; }
        public int DocType { get; set; }
        public int NoteID { get; set; }
        public bool EditUnsentButtonVisibility { get; set; }
    }

    /// <summary>The route a header page is opened for.</summary>
    public class Journey : MobileJourneyHeader { }
}

namespace Brironix.VelroDex.Delivery.Objects
{
    /// <summary>
    /// Sends what was queued on the device (images, statuses, locations, stop times) and removes each item
    /// the server took; returns a summary and the messages of the items that failed.
    /// </summary>
    public static class SendImageStatusLocation
    {
        const string OK = "Ok";

        public static Task<Tuple<string, List<string>>> SendAll(VelroDexContentPage page = null)
        {
            var db = DeliveryApp.Instance.LocalDatabaseName;
            return Send(page, d => d.GetAllImagesNotInJourneys(db), d => d.GetAllOrders(db).Result.ToList(), d => d.GetAllOrderLocations(db),
                d => d.GetAllOrdersWithoutImages(db), d => d.GetUnsentJourneyStops(db).Result, (d, i) => d.GetDeliveryImageData(i), true, null);
        }

        public static async Task<Tuple<string, List<string>>> Send(VelroDexContentPage page,
            Func<VelroDexDeliveryLocalDB, List<ConfirmationImage>> images, Func<VelroDexDeliveryLocalDB, List<OrderStatus>> statuses,
            Func<VelroDexDeliveryLocalDB, List<OrderLocation>> locations, Func<VelroDexDeliveryLocalDB, List<OrderStatus>> statusesWithoutImages,
            Func<VelroDexDeliveryLocalDB, IList<MobileJourneyStop>> stops, Func<VelroDexDeliveryLocalDB, int, byte[]> imageData,
            bool askOnUnpaidCashSale, string notFullyPaidMessage)
        {
            var app = DeliveryApp.Instance;
            var session = app.GetSession();
            var db = app.LocalDatabaseName;
            var local = new VelroDexDeliveryLocalDB();
            var errors = new List<string>();
            int sent = 0;
            var imagesSent = new HashSet<int>(); var imagesFailed = new HashSet<int>();

            foreach (var image in images(local) ?? new List<ConfirmationImage>())
            {
                if (image.ImageData == null && image.DeliveryImageId > 0) image.ImageData = imageData(local, image.DeliveryImageId);
                var reply = await Try(() => app.IsRestDocumentServicesAvailable
                    ? session.GetService<IDocumentService>().AddConfirmationImage(session.UserID, image)
                    : session.GetService<IDocument>().AddTypedConfirmationImage(session.UserID, app.ApplicationCode, session.AuthenticationToken, image.DocumentType, image.OrderNumber, image));
                if (IsOk(reply)) { local.DeleteImage(db, image); sent++; imagesSent.Add(image.OrderNumber); } else { errors.Add($"{image.OrderNumber}|{reply}"); imagesFailed.Add(image.OrderNumber); }
            }
            var withoutImages = statusesWithoutImages(local) ?? new List<OrderStatus>();
            // A status goes when its order has no images, or once all of its images went in this send.
            foreach (var status in (statuses(local) ?? new List<OrderStatus>()).Where(s => withoutImages.Any(w => w.OrderNumber == s.OrderNumber) || imagesSent.Contains(s.OrderNumber) && !imagesFailed.Contains(s.OrderNumber)))
            {
                var reply = await Try(() => app.SetOrderStatus(status, OK, !askOnUnpaidCashSale, notFullyPaidMessage));
                if (IsOk(reply)) { local.DeleteOrderStatus(db, status); sent++; } else errors.Add($"{status.OrderNumber}|{reply}");
            }
            foreach (var location in locations(local) ?? new List<OrderLocation>())
            {
                var reply = await Try(() => session.GetService<IOrderConfirmation>().AddLocationDelivery(app.ApplicationCode, session.AuthenticationToken, session.UserID, location));
                if (IsOk(reply)) { local.DeleteLocation(db, location); sent++; } else errors.Add($"{location.OrderNumber}|{reply}");
            }
            foreach (var stop in stops(local) ?? new List<MobileJourneyStop>())
            {
                var failed = false;
                var reply = await Try(async () => { await session.GetService<IJourneyService>().UpdateMobileJourneyStopTimes(stop, () => { failed = true; return Task.FromResult(stop); }); return failed ? "The stop times were not accepted" : OK; });
                if (IsOk(reply)) { await local.MarkStopAsSent(stop); sent++; } else errors.Add($"Stop {stop.StopNumber}|{reply}");
            }
            // The stop notes copied to the stop's documents (kept with Sent=0) go to the user's notes when the server takes notes from this user.
            var notes = (await local.GetJourneyMobileNotes())?.Where(n => !string.IsNullOrEmpty(n.DocumentID)).ToList() ?? new List<MobileJourneyNote>();
            var users = session.GetService<IUserService>();
            if (notes.Any() && users != null && IsOk(await Try(async () => (await users.CanUserAddNotes(session.UserID)).HasErrors ? "No notes" : OK)))
                foreach (var note in notes)
                {
                    var reply = await Try(async () => { var r = await users.AddNote(session.UserID, note); return r.HasErrors ? r.StatusCodeMessage ?? "The note was not accepted." : OK; });
                    if (IsOk(reply)) { await local.UpdateMobileJourneyNote(note); sent++; } else errors.Add($"{note.DocumentID}|{reply}");
                }
            return Tuple.Create($"{sent} item(s) sent, {errors.Count} not sent.", errors);
        }

        static bool IsOk(string reply) => string.IsNullOrEmpty(reply) || reply.Trim().Equals(OK, StringComparison.OrdinalIgnoreCase);
        static async Task<string> Try(Func<Task<string>> call)
        {
            try { return await call(); }
            catch (Exception ex) { return ex.InnerException?.Message ?? ex.Message; }
        }
    }
}

namespace Brironix.VelroDex.Delivery.Data
{
    /// <summary>The stops the journey tables still offer: Pending (not yet departed from) or Skipped.</summary>
    public sealed class JourneyStopStatus
    {
        readonly Func<Common.Objects.Enumerations.MobileJourneyStopStatus, bool> includes;
        JourneyStopStatus(Func<Common.Objects.Enumerations.MobileJourneyStopStatus, bool> includes) { this.includes = includes; }
        public static readonly JourneyStopStatus Pending = new JourneyStopStatus(s => s <= Common.Objects.Enumerations.MobileJourneyStopStatus.Arrived && s > Common.Objects.Enumerations.MobileJourneyStopStatus.Skipped && s != Common.Objects.Enumerations.MobileJourneyStopStatus.Unknown);
        public static readonly JourneyStopStatus Skipped = new JourneyStopStatus(s => s == Common.Objects.Enumerations.MobileJourneyStopStatus.Skipped);
        public static bool operator ==(Common.Objects.Enumerations.MobileJourneyStopStatus s, JourneyStopStatus j) => j.includes(s);
        public static bool operator !=(Common.Objects.Enumerations.MobileJourneyStopStatus s, JourneyStopStatus j) => !j.includes(s);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    /// <summary>The offline IDocument: images are kept on the device until they are sent.</summary>
    public class DocumentLocalDB : VelroDexDeliveryLocalDB, IDocument
    {
        public string DataSource { set { } }
        public int Timeout { set { } }
        public Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentTypeId, int documentNumber, ConfirmationImage image)
        {
            return Task.Run(() =>
            {
                image.OrderNumber = documentNumber;
                image.DocumentType = documentTypeId;
                AddConfirmationImage(DeliveryApp.Instance.LocalDatabaseName, image);
                return "Ok";
            });
        }
    }
}
