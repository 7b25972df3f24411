// Stand-in for the VelroDex server: the REST controllers under .../api/{Controller}/... that the Delivery app's 004 clients
// call (X-VelroDexAuthentication header), and the SOAP ASMX services of the 005 proxies (Soap.cs), all answered from an
// in-memory store seeded from seed.json. Every call but the login and the version needs a token from the login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelroDexServer;
using static VelroDexServer.Store;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var routes = new List<Route>();

void Api(string verb, string path, Func<Call, object> handler, bool open = false) => routes.Add(new Route(verb, path.Split('/'), handler, open));
Reply Err(int status, string message) => new Reply(status, message);
JObject User(object id) => store.Find("users", "UserID", id);
JToken Value(string key) => Get(store.Setting(key), "Value");

// The REST API sits under the last "api" segment of the path, whatever comes before it (the app cuts its URL at "services").
app.Use(async (ctx, next) =>
{
    // "%2F" inside a segment (the app's "userID/" segment) is taken as a separator, as the real routes do.
    var segs = Uri.UnescapeDataString(ctx.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
    int at = Array.FindLastIndex(segs, s => s.Equals("api", StringComparison.OrdinalIgnoreCase));
    if (at < 0) { await next(); return; }
    var path = segs.Skip(at + 1).ToArray();
    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    JToken body = JValue.CreateNull();
    try { if (!string.IsNullOrWhiteSpace(text)) body = Parse(text); }
    catch (JsonException) { await Send(ctx, Err(400, "The request body is not valid JSON.")); return; }
    Route route = null; Dictionary<string, string> args = null;
    foreach (var verb in ctx.Request.Method == "HEAD" ? new[] { "HEAD", "GET" } : new[] { ctx.Request.Method })
        if ((route = routes.FirstOrDefault(r => r.Verb == verb && (args = r.Match(path)) != null)) != null) break;
    if (route == null) { await Send(ctx, Err(404, $"No HTTP resource was found that matches the request URI '{ctx.Request.Path}'.")); return; }
    object result;
    lock (store.Lock)
    {
        int user = store.UserOfHeader(ctx.Request.Headers["X-VelroDexAuthentication"].ToString());
        result = !route.Open && user == 0 ? Err(401, "Authorization has been denied for this request.") : route.Handler(new Call(ctx, args, body, user));
    }
    await Send(ctx, result);
});

static System.Threading.Tasks.Task Send(HttpContext ctx, object result)
{
    var r = result as Reply;
    ctx.Response.StatusCode = r?.Status ?? 200;
    ctx.Response.ContentType = r != null ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
    return ctx.Response.WriteAsync(r != null ? r.Text : JsonConvert.SerializeObject(result));
}

// ---- security: ISecurityService (login, WebTrack version, sign-in / sign-out audit) ----
Api("POST", "Security/Authenticate", c =>
{
    string name = S(c.Body, "UserName")?.Trim(), pass = S(c.Body, "Password");
    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass)) return Err(400, "User name and password are required.");
    var u = store.All("users").FirstOrDefault(x => string.Equals(S(x, "UserName"), name, StringComparison.OrdinalIgnoreCase));
    if (u == null || S(u, "Password") != pass) return Err(401, "Invalid user name or password.");
    if (B(u, "Disabled")) return Err(403, "This user is disabled.");
    // The user's system token: the same at every login, as the app keeps one header per user (RestServiceProtocol).
    var token = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("VelroDex user " + S(u, "UserID"))), 0, 16);
    store.Sessions[token] = I(u, "UserID");
    return new[] { S(u, "UserID"), token };
}, open: true);
Api("GET", "Security/WebTrackVersion", c => Value("WebTrackVersion"), open: true);
Api("POST", "Security/SignInAudit", c =>
{
    var id = Guid.NewGuid().ToString();
    store.A("audits").Add(new JObject { ["LoginID"] = id, ["UserID"] = I(c.Body, "UserID"), ["ClientID"] = S(c.Body, "ClientID"), ["IPAddress"] = S(c.Body, "IPAddress"), ["DeviceName"] = S(c.Body, "DeviceName"), ["SignIn"] = Stamp(DateTime.Now), ["SignOut"] = null });
    return id;
});
Api("POST", "Security/SignOutAudit", c =>
{
    var a = store.Find("audits", "LoginID", S(c.Body, "LoginID"));
    if (a == null || S(a, "SignOut") != null) return 0;
    Set(a, "SignOut", Stamp(DateTime.Now));
    return 1;
});

// ---- settings: KeyValuePair<string, T> replies; ScanTrackDocTypes is the document type list ----
object Setting(string id, string sub)
{
    var v = id == "ScanTrackDocTypes" ? store.A("documentTypes") : Value(id);
    if (!string.IsNullOrEmpty(sub)) v = Get(v, sub);
    return v == null ? Err(404, $"Setting {id}{(string.IsNullOrEmpty(sub) ? "" : "." + sub)} does not exist.") : new JObject { ["Key"] = id, ["Value"] = v.DeepClone() };
}
Api("HEAD", "VelroDexSettings", c => "");
Api("HEAD", "VelroDexSettings/StockReceipts/Warning", c => "");
Api("GET", "VelroDexSettings", c => Setting(c.Q("id"), c.Q("subProperty")));
Api("GET", "VelroDexSettings/{id}", c => Setting(c.Args["id"], null));
Api("HEAD", "MobileSettings/CanGetAdvancedOptions", c => "");
Api("GET", "MobileSettings/AdvancedOptions", c => new { ExternalDocumentNaming = Value("ExternalDocumentNaming") });

// ---- users, permissions, notes, branches, audit ----
JObject Permission(JObject u, string p) => (Get(u, "Permissions") as JArray)?.OfType<JObject>().FirstOrDefault(x => Eq(Get(x, "PermissionID"), p) || Eq(Get(x, "Name"), p));
Api("GET", "User", c =>
{
    var u = User(c.Q("id"));
    if (u == null) return Err(404, $"User {c.Q("id")} does not exist.");
    var p = Permission(u, c.Q("permission"));
    if (c.Q("askPermissionName") != "") return new JObject { ["PermissionName"] = S(p, "Name") ?? c.Q("permission"), ["PerYes"] = D(p, "PerYes") == 1 };
    return new JObject { ["UserID"] = I(u, "UserID"), ["PermissionID"] = Get(p, "PermissionID") ?? (int.TryParse(c.Q("permission"), out var n) ? n : 0), ["PerYes"] = I(p, "PerYes") };
});
Api("HEAD", "User/{id}/Notes", c => B(User(c.Args["id"]), "CanAddNotes") ? "" : Err(403, "This user cannot add notes."));
Api("POST", "User/{id}/Notes", c =>
{
    if (!B(User(c.Args["id"]), "CanAddNotes")) return Err(403, "This user cannot add notes.");
    if (string.IsNullOrWhiteSpace(S(c.Body, "NoteText"))) return Err(400, "The note is empty.");
    var note = (JObject)c.Body.DeepClone();
    note["ServerNoteID"] = store.NextId(); note["PostedBy"] = int.Parse(c.Args["id"]); note["Received"] = Stamp(DateTime.Now);
    store.A("notes").Add(note);
    return true;
});
IEnumerable<JToken> UserBranches(string id) => Get(User(id), "Branches") is JArray ids ? store.All("branches").Where(b => ids.Any(i => Eq(i, S(b, "BranchID")))) : store.A("branches");
Api("GET", "Branch", c => c.Q("id") == "" ? store.A("branches") : (object)store.Find("branches", "BranchID", c.Q("id")) ?? Err(404, $"Branch {c.Q("id")} does not exist."));
Api("GET", "Branch/Users/{id}", c => UserBranches(c.Args["id"]));
Api("GET", "Branch/Users/ReadAccess/{id}", c => UserBranches(c.Args["id"]));
Api("HEAD", "Branch/CanGetReadAccessBranches", c => "");
Api("HEAD", "Audit/AuditLogIn", c => "");
Api("GET", "Audit/{table}/{field}", c => new JObject { ["Key"] = c.Args["table"] + "." + c.Args["field"], ["Value"] = store.NextId() });

// ---- journeys: header + JourneyDetails (lines) + JourneyDropProducts + RawStops (stop times and order live on these) ----
JObject Journey(string key, object v) => store.All("journeys").FirstOrDefault(j => Eq(Get(j, key), v));
IEnumerable<JObject> Stops(JObject j) => ((JArray)(j["RawStops"] ??= new JArray())).OfType<JObject>();
IEnumerable<JObject> Lines(JObject j, JToken stopId) => ((Get(j, "JourneyDetails") as JArray)?.OfType<JObject>() ?? new JObject[0]).Where(l => stopId == null || Eq(Get(l, "JourneyStopID"), stopId));
bool Has(JObject o, string k) => S(o, k) != null;
Api("HEAD", "Journey", c => "");
Api("HEAD", "Journey/StandaloneJourneyPlannerFunctionality", c => B(store.Setting("HandheldEnableStandaloneJourneyPlannerFunctionality"), "Value") ? "" : Err(404, "The standalone journey planner is off."));
Api("GET", "Journey/DocumentName", c => Value("DocumentName"));
Api("GET", "Journey/userID/{id}", c =>
{
    var driver = Get(User(c.Args["id"]), "DriverID");
    return store.All("journeys").Where(j => !B(j, "Deleted") && D(j, "Status") != 2 && Eq(Get(j, "DriverID"), driver) && DateTime.Parse(S(j, "JourneyDate")).Date >= DateTime.Today)
        .Select(j => { var h = (JObject)j.DeepClone(); h.Remove("JourneyDetails"); h.Remove("JourneyDropProducts"); h.Remove("RawStops"); return h; });
});
Api("GET", "Journey/{number}", c => Journey("JourneyNumber", c.Args["number"]) ?? new JObject());
Api("PUT", "Journey/Stops/Times", c =>
{
    var b = c.Body as JObject;
    var j = Journey("JourneyID", S(b, "JourneyID"));
    if (j == null || B(j, "Deleted")) return Err(404, $"The specified journey does not exist or has been deleted");
    var stop = Stops(j).FirstOrDefault(s => D(b, "JourneyStopID") != 0 && Eq(Get(s, "JourneyStopID"), S(b, "JourneyStopID")));
    // The return-to-branch stop the app adds itself (no id yet) is stored on its first arrival.
    if (stop == null && B(b, "ReturnToBranch")) ((JArray)j["RawStops"]).Add(stop = new JObject { ["JourneyStopID"] = store.NextId(), ["JourneyID"] = I(j, "JourneyID"), ["StopNumber"] = I(b, "StopNumber"), ["DBStopNumber"] = I(b, "StopNumber"), ["ReturnToBranch"] = true });
    if (stop == null) return Err(404, $"Stop {S(b, "JourneyStopID")} is not on journey {S(j, "JourneyNumber")}.");
    foreach (var (k, lineKey) in new[] { ("ActualArrivalTime", "ActualArrival"), ("ActualDepartureTime", "ActualDeparture") })
        if (Has(b, k)) { Set(stop, k, S(b, k)); foreach (var l in Lines(j, Get(stop, "JourneyStopID"))) Set(l, lineKey, S(b, k)); }
    if (Get(b, "Status") != null) Set(stop, "Status", Get(b, "Status").DeepClone());
    var time = S(b, "ActualDepartureTime") ?? S(b, "ActualArrivalTime") ?? Stamp(DateTime.Now);
    if (D(j, "Status") == 0) { Set(j, "Status", 1); Set(j, "DateTimeStarted", time); }
    var back = Stops(j).FirstOrDefault(s => B(s, "ReturnToBranch"));
    if (Stops(j).Where(s => !B(s, "ReturnToBranch")).All(s => Has(s, "ActualDepartureTime")) && (back == null || Has(back, "ActualArrivalTime"))) { Set(j, "Status", 2); Set(j, "DateTimeFinished", time); }
    var reply = (JObject)b.DeepClone();
    Set(reply, "JourneyStopID", Get(stop, "JourneyStopID"));
    return reply;
});
Api("PUT", "Journey/Stops/Order", c =>
{
    var list = (c.Body as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
    var found = list.Select(b => (b, j: Journey("JourneyID", S(b, "JourneyID")))).Select(x => (x.b, x.j, s: x.j == null ? null : Stops(x.j).FirstOrDefault(s => Eq(Get(s, "JourneyStopID"), S(x.b, "JourneyStopID"))))).ToList();
    var missing = found.FirstOrDefault(x => x.s == null);
    if (missing.b != null) return Err(404, $"Stop {S(missing.b, "JourneyStopID")} of journey {S(missing.b, "JourneyID")} does not exist.");
    foreach (var (b, j, s) in found.Where(x => D(x.b, "NewStopNumber") != -1))
    {
        int n = I(b, "NewStopNumber");
        Set(s, "StopNumber", n); Set(s, "DBStopNumber", n); Set(b, "StopNumber", n); Set(b, "DBStopNumber", n); Set(b, "NewStopNumber", -1);
    }
    // The app numbers stops by the lines' drop order, so the lines are renumbered in the new stop order.
    foreach (var j in found.Select(x => x.j).Distinct())
    {
        int drop = 0;
        foreach (var s in Stops(j).Where(s => !B(s, "ReturnToBranch")).OrderBy(s => D(s, "StopNumber")).ToList())
            foreach (var l in Lines(j, Get(s, "JourneyStopID")).OrderBy(l => D(l, "DropNumber")).ToList()) { Set(l, "DropNumber", ++drop); Set(l, "StopNumber", I(s, "StopNumber")); }
    }
    return list;
});

// ---- documents (confirmation images, unpaid cash sales) and order status ----
Api("HEAD", "Document", c => "");
Api("GET", "Document/Signatures", c => true);
Api("GET", "Document", c => store.Order(c.Q("orderNumber")) is JObject o && B(o, "CashSale") && !B(o, "FullyPaid"));
Api("POST", "Document", c =>
{
    var saved = store.AddImage(c.Body as JObject ?? new JObject(), int.TryParse(c.Q("userID"), out var u) ? u : c.User, out var error);
    return new JObject { ["FullPathAndName"] = S(saved, "FullPathAndName"), ["ScanTrackImageId"] = I(saved, "ScanTrackImageId"), ["Failed"] = error != null, ["ErrorMessage"] = error };
});
Api("HEAD", "Order/Status/{number}", c => "");
Api("POST", "Order/Status/{number}", c =>
{
    var b = c.Body;
    bool? Flag(string k) => Get(b, k)?.Type == JTokenType.Boolean ? (bool)Get(b, k) : null;
    var error = store.SetStatus(int.TryParse(c.Args["number"], out var n) ? n : 0, Flag("MarkAsDelivered"), Flag("MarkAsPodReturned"), I(b, "UserID") > 0 ? I(b, "UserID") : c.User, Get(b, "MobileNoteID"), B(b, "IsExternalDocument"));
    return error == null ? "OK" : Err(400, error);
});

// ---- plain views of the store for tests (GET), and replacing a collection to set a test up (PUT) ----
app.MapGet("/", () => Results.Text("VelroDex", "text/plain"));
app.MapGet("/store/{name}", (string name) => { lock (store.Lock) return Results.Content(store.A(name).ToString(), "application/json"); });
app.MapPut("/store/{name}", async (string name, HttpContext ctx) =>
{
    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    JArray a;
    try { a = Parse(text) as JArray; } catch (JsonException) { a = null; }
    if (a == null) return Results.BadRequest();
    lock (store.Lock) store.Db[name] = a;
    return Results.Ok();
});
Soap.Map(app, store);

app.Run();

record Route(string Verb, string[] Template, Func<Call, object> Handler, bool Open)
{
    public Dictionary<string, string> Match(string[] path)
    {
        if (path.Length != Template.Length) return null;
        var args = new Dictionary<string, string>();
        for (int i = 0; i < path.Length; i++)
            if (Template[i].StartsWith("{")) args[Template[i].Trim('{', '}')] = path[i];
            else if (!Template[i].Equals(path[i], StringComparison.OrdinalIgnoreCase)) return null;
        return args;
    }
}

record Call(HttpContext Ctx, Dictionary<string, string> Args, JToken Body, int User)
{
    public string Q(string key) => Ctx.Request.Query[key].ToString();
}

record Reply(int Status, string Text);

public partial class Program { }
