// Stand-in for the LumberTrack server: the web/v1 REST API behind a Spring form login (JSESSIONID), served under
// /LumberTrack, and the SOAP MobileService (Soap.cs), all answered from an in-memory store seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LumberTrackServer;
using static LumberTrackServer.Store;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var ok = new JArray();

IEnumerable<string> CookieValues(HttpContext ctx) => ctx.Request.Headers.Cookie.SelectMany(h => (h ?? "").Split(';', ','))
    .Select(t => t.Trim()).Select(t => t.StartsWith("JSESSIONID=", StringComparison.OrdinalIgnoreCase) ? t.Substring(11) : t).Where(t => t.Length > 0);
string UserOf(HttpContext ctx) { lock (store.Lock) return CookieValues(ctx).Where(store.Sessions.ContainsKey).Select(v => store.Sessions[v]).FirstOrDefault(); }

app.UsePathBase("/LumberTrack");
app.Use(async (ctx, next) =>
{
    // Like the Spring filter chain: every web/v1 call needs a live session, sent as the JSESSIONID cookie or the bare value.
    if (ctx.Request.Path.StartsWithSegments("/web") && UserOf(ctx) == null) { ctx.Response.StatusCode = 401; return; }
    await next();
});

app.MapGet("/", () => Results.Text("LumberTrack", "text/plain"));
app.MapPost("/static/auth/j_spring_security_check", async (HttpContext ctx) =>
{
    var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
    string user = form?["j_username"], pass = form?["j_password"];
    lock (store.Lock)
    {
        var u = store.All("users").FirstOrDefault(x => string.Equals(S(x, "user"), user, StringComparison.OrdinalIgnoreCase) && S(x, "password") == pass);
        if (u == null) return Results.StatusCode(401);
        var id = Guid.NewGuid().ToString("N").ToUpperInvariant();
        store.Sessions[id] = S(u, "user");
        ctx.Response.Headers.SetCookie = $"JSESSIONID={id}; Path=/; HttpOnly";
        return Results.Text("", "text/plain");
    }
});
app.MapPost("/static/auth/j_spring_security_logout", (HttpContext ctx) =>
{
    lock (store.Lock) foreach (var v in CookieValues(ctx).ToList()) store.Sessions.Remove(v);
    return Results.Text("", "text/plain");
});

object Fail(string msg) => new { TrnRef = "", TrnNum = 0, errors = new[] { new { _errorMsg = msg, _errorNum = "1" } } };
object Done(string trnRef, object messages = null) { var n = store.NextTrn(); return new { TrnRef = trnRef ?? n.ToString(), TrnNum = n, ApiMessages = new { Messages = messages ?? new object[0] }, errors = ok }; }
JArray NotFound(string msg) => new JArray(new JObject { ["_errorMsg"] = msg, ["_errorNum"] = "1" });
string Q(HttpRequest r, string k) => r.Query[k].ToString();
JObject[] Rows(JObject body, string outer, string inner) => (Get(body, outer) as JObject)?.GetValue(inner, StringComparison.OrdinalIgnoreCase) is JArray a ? a.OfType<JObject>().ToArray() : new JObject[0];
bool InList(JObject o, string key, string list) => string.IsNullOrEmpty(list) || list.Split(',').Any(x => Eq(Get(o, key), x));
bool SameDay(string a, string q) => string.IsNullOrEmpty(q) || (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.None, out var x) && DateTime.TryParse(q, CultureInfo.InvariantCulture, DateTimeStyles.None, out var y) && x.Date == y.Date);
string Today() => DateTime.Now.ToString("yyyy-MM-dd");

void Api(string method, string path, Func<HttpContext, JObject, object> handler) =>
    app.MapMethods("/web/v1/" + path, new[] { method }, async (HttpContext ctx) =>
    {
        JObject body = null;
        var text = method == "GET" ? "" : await new StreamReader(ctx.Request.Body).ReadToEndAsync();
        if (!string.IsNullOrWhiteSpace(text)) try { body = JObject.Parse(text); } catch (JsonException) { return Results.BadRequest(); }
        lock (store.Lock) return Results.Content(JsonConvert.SerializeObject(handler(ctx, body ?? new JObject()), Store.Json), "application/json");
    });

// ---- users and setup ----
JObject Me(HttpContext c) => store.Find("users", "user", UserOf(c));
Api("GET", "Users/Defaults", (c, b) => new { UserDefaults = new { Defaults = Get(Me(c), "defaults") ?? new JArray() }, errors = ok });
Api("GET", "Users/Signature", (c, b) => new { image = S(Me(c), "signature") ?? "", errors = string.IsNullOrEmpty(S(Me(c), "signature")) ? NotFound($"User {UserOf(c)} has no signature.") : ok });
Api("POST", "Users/Signature", (c, b) => { Set(Me(c), "signature", S(b, "image") ?? ""); return Done(UserOf(c)); });
Api("GET", "Setup/Codes", (c, b) => new { Codes = new { Code = store.All("codes").Where(x => string.IsNullOrEmpty(Q(c.Request, "prefix")) || Eq(Get(x, "prefix"), Q(c.Request, "prefix"))) }, errors = ok });
Api("GET", "Setup/UDFconfig", (c, b) => new { UDFconfig = new { UDFconfig = store.All("udfConfig").Where(x => InList(x, "udftablename", Q(c.Request, "tablename"))) }, errors = ok });
Api("GET", "Setup/MobileLTData", (c, b) => new
{
    MobileLTData = new
    {
        Prefix = store.All("codes").Select(x => S(x, "prefix")).Distinct().Select(p => new { prefix = p }),
        Codes = store.All("codes").Select(x => new { prefix = S(x, "prefix"), code = S(x, "code"), val = S(x, "value1"), seq = S(x, "sequence") })
    },
    errors = ok
});
Api("GET", "Vendors", (c, b) => new { Vendors = new { Vendor = store.All("vendors").Where(x => InList(x, "venType", Q(c.Request, "ventype"))) }, errors = ok });

// ---- sales orders and staging (tags staged to an order line carry stageOrdNum/stageOrdItem/stageShpNum) ----
JObject Order(object ordnum) => store.Find("salesOrders", "ordnum", ordnum);
IEnumerable<JObject> Lines(JObject so) => (Get(so, "items") as JArray)?.OfType<JObject>() ?? new JObject[0];
IEnumerable<JObject> Staged(object ordnum, object orditem) => store.All("tags").Where(t => Eq(Get(t, "stageOrdNum"), ordnum) && Eq(Get(t, "stageOrdItem"), orditem));
Api("GET", "SalesOrders/Shipments", (c, b) => new
{
    SalesOrders = new { OrderHeader = store.All("salesOrders").Where(x => InList(x, "loc", Q(c.Request, "loc")) && InList(x, "ordStatus", Q(c.Request, "ordStatus"))).Select(x => Project(x, Q(c.Request, "fields"), "items")) },
    errors = ok
});
Api("GET", "Sales/Items", (c, b) =>
{
    var so = Order(Q(c.Request, "ordnum"));
    return new { SalesOrders = new { OrderItem = Lines(so).Select(i => { var x = (JObject)i.DeepClone(); x["ordnum"] = Get(so, "ordnum"); return Project(x, Q(c.Request, "fields")); }) }, errors = ok };
});
Api("GET", "SalesOrders/ItemSummary", (c, b) =>
{
    var so = Order(Q(c.Request, "ordnum"));
    return new
    {
        SalesOrderItemSummary = new
        {
            result1 = Lines(so).Select(i =>
            {
                double staged = Staged(Get(so, "ordnum"), Get(i, "ordItem")).Sum(t => D(t, "inventInt")), ordered = D(i, "inventint");
                return new { ordNum = D(so, "ordnum"), ordItem = D(i, "ordItem"), dispNum = S(i, "dispnum"), proType = S(i, "protype"), product = S(i, "product"), productDesc = S(i, "description"), itemDesc = S(i, "description"), quantity = $"{staged}/{ordered}", quantityDesc = S(i, "inventintunit"), fullyStaged = staged >= ordered, groupNum = D(i, "ordItem"), shpNum = D(so, "shpNum") };
            })
        },
        errors = ok
    };
});
Api("GET", "SalesOrders/ItemTags", (c, b) => new { Tags = new { TagHeader = Staged(Q(c.Request, "ordnum"), Q(c.Request, "orditem")).Select(t => Project(t, Q(c.Request, "fields"), "details")) }, errors = ok });
Api("POST", "SalesOrders/ItemTags", (c, b) =>
{
    var so = Order(S(b, "ordnum"));
    var line = Lines(so).FirstOrDefault(i => Eq(Get(i, "ordItem"), S(b, "orditem")));
    var tag = store.Tag(S(b, "tagnum"));
    if (line == null) return Fail($"Order {S(b, "ordnum")} item {S(b, "orditem")} does not exist.");
    if (tag == null) return Fail($"Tag {S(b, "tagnum")} does not exist.");
    if (D(tag, "stageOrdNum") != 0) return Fail($"Tag {S(tag, "tagNum")} is already staged to order {S(tag, "stageOrdNum")}.");
    if (S(tag, "tagStatus") != "A") return Fail($"Tag {S(tag, "tagNum")} is not available (status {S(tag, "tagStatus")}).");
    if (!Eq(Get(tag, "product"), S(line, "product"))) return Fail($"Tag {S(tag, "tagNum")} product {S(tag, "product")} does not match order item product {S(line, "product")}.");
    Set(tag, "stageOrdNum", Get(so, "ordnum")); Set(tag, "stageOrdItem", Get(line, "ordItem"));
    Set(tag, "stageShpNum", D(b, "stageshpnum") != 0 ? D(b, "stageshpnum") : D(so, "shpNum")); Set(tag, "subLoc", S(b, "subloc") ?? "");
    return Done(S(tag, "tagNum"));
});
Api("DELETE", "SalesOrders/ItemTags", (c, b) =>
{
    var tag = Staged(S(b, "ordnum"), S(b, "orditem")).FirstOrDefault(t => Eq(Get(t, "tagNum"), S(b, "tagnum")));
    if (tag == null) return Fail($"Tag {S(b, "tagnum")} is not staged to order {S(b, "ordnum")} item {S(b, "orditem")}.");
    foreach (var k in new[] { "stageOrdNum", "stageOrdItem", "stageShpNum" }) Set(tag, k, 0);
    return Done(S(tag, "tagNum"));
});

// ---- shipments and picking (tags picked onto a shipment line carry shpNum/shpItem and status P) ----
JObject Shp(object shpnum) => store.Find("shipments", "shpNum", shpnum);
IEnumerable<JObject> Picked(object shpnum, object shpitem = null) => store.All("tags").Where(t => Eq(Get(t, "shpNum"), shpnum) && (shpitem == null || Store.Num(shpitem.ToString()) == 0 || Eq(Get(t, "shpItem"), shpitem)));
object Result1(JObject s, JObject i, IEnumerable<JObject> tags, int group)
{
    double picked = tags.Sum(t => D(t, "inventInt")), ordered = D(i, "quantity") == 0 ? picked : D(i, "quantity");
    return new { shpNum = (int)D(s, "shpNum"), shpItem = (int)D(i, "shpItem"), orderNumber = S(i, "ordnum") ?? S(s, "ordnum"), proType = S(i, "proType"), product = S(i, "product"), productDesc = S(i, "productDesc"), itemDesc = S(i, "itemDesc"), lumberDesc = S(i, "lumberDesc") ?? "MBF", lumberQty = tags.Sum(t => D(t, "inventDec")).ToString("0.000"), quantity = $"{picked}/{ordered}", quantityDesc = S(i, "quantityDesc"), fullyShipped = ordered > 0 && picked >= ordered, groupNum = group };
}
JArray ShpLines(JObject s) => (JArray)(s["items"] ??= new JArray());
Api("GET", "Shipments/MobileOrders", (c, b) =>
{
    var r = c.Request;
    var list = store.All("shipments").Where(s => InList(s, "shpStatus", Q(r, "shpstatus")) && InList(s, "shpNum", Q(r, "shpnum")) && InList(s, "ordnum", Q(r, "ordnum")) && InList(s, "vendor", Q(r, "vendor")) && InList(s, "custpo", Q(r, "custpo")) && InList(s, "loc", Q(r, "loc")));
    return new { ShipmentOrders = new { ShipmentOrder = list.Select(s => new { shpnum = D(s, "shpNum"), ordnum = D(s, "ordnum"), vendor = S(s, "vendor"), custpo = S(s, "custpo"), custname = S(s, "custname"), readyTime = S(s, "readyTime") }) }, errors = list.Any() ? ok : NotFound("No shipments found.") };
});
Api("GET", "Shipments/MobilePickingItems", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    return new { MobilePickingItems = new { result1 = s == null ? new object[0] : ShpLines(s).OfType<JObject>().Select(i => Result1(s, i, Picked(Get(s, "shpNum"), Get(i, "shpItem")), (int)D(i, "shpItem"))).ToArray() }, errors = ok };
});
Api("GET", "Shipments/MobilePickingSummary", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    var lines = s == null ? new JObject[0] : ShpLines(s).OfType<JObject>().ToArray();
    var rows = lines.GroupBy(i => S(i, "product")).Select((g, n) =>
    {
        var sum = (JObject)g.First().DeepClone(); Set(sum, "quantity", g.Sum(i => D(i, "quantity")));
        return Result1(s, sum, g.SelectMany(i => Picked(Get(s, "shpNum"), Get(i, "shpItem"))), n + 1);
    });
    return new { MobilePickingSummary = new { result1 = rows.ToArray() }, errors = ok };
});
object PickCheck(JObject s, JObject tag, string tagnum)
{
    if (s == null) return Fail("Shipment does not exist.");
    if (!InList(s, "shpStatus", "A,P,R")) return Fail($"Shipment {S(s, "shpNum")} is closed (status {S(s, "shpStatus")}).");
    if (tag == null) return Fail($"Tag {tagnum} does not exist.");
    if (D(tag, "shpNum") != 0) return Fail($"Tag {S(tag, "tagNum")} is already picked on shipment {S(tag, "shpNum")}.");
    if (S(tag, "tagStatus") != "A") return Fail($"Tag {S(tag, "tagNum")} is not available (status {S(tag, "tagStatus")}).");
    if (!Eq(Get(tag, "loc"), S(s, "loc"))) return Fail($"Tag {S(tag, "tagNum")} is at location {S(tag, "loc")}, not {S(s, "loc")}.");
    return null;
}
JObject LineFor(JObject s, JObject tag, double shpItem)
{
    var lines = ShpLines(s).OfType<JObject>();
    var line = shpItem != 0 ? lines.FirstOrDefault(i => D(i, "shpItem") == shpItem) : lines.FirstOrDefault(i => Eq(Get(i, "product"), S(tag, "product")));
    if (line == null && shpItem == 0 && Get(s, "quickTransfer")?.ToObject<bool>() == true)
    {
        line = new JObject { ["shpItem"] = lines.Select(i => D(i, "shpItem")).DefaultIfEmpty(0).Max() + 1, ["ordnum"] = 0, ["proType"] = Get(tag, "proType"), ["product"] = Get(tag, "product"), ["productDesc"] = Get(tag, "productDesc"), ["itemDesc"] = Get(tag, "productDesc"), ["quantity"] = 0, ["quantityDesc"] = Get(tag, "inventIntUnit") };
        ShpLines(s).Add(line);
    }
    return line != null && Eq(Get(line, "product"), S(tag, "product")) ? line : null;
}
void Pick(JObject tag, JObject s, JObject line) { Set(tag, "shpNum", Get(s, "shpNum")); Set(tag, "shpItem", Get(line, "shpItem")); Set(tag, "tagStatus", "P"); }
void Unpick(JObject tag) { Set(tag, "shpNum", 0); Set(tag, "shpItem", 0); Set(tag, "tagStatus", "A"); }
Api("POST", "Shipments/MobilePickingItems", (c, b) =>
{
    var s = Shp(S(b, "shpNum")); var tag = store.Tag(S(b, "tagNum"));
    var err = PickCheck(s, tag, S(b, "tagNum")); if (err != null) return err;
    var line = LineFor(s, tag, D(b, "shpItem"));
    if (line == null) return Fail(D(b, "shpItem") != 0 ? $"Tag {S(tag, "tagNum")} product {S(tag, "product")} does not match shipment {S(s, "shpNum")} item {S(b, "shpItem")}." : $"Tag {S(tag, "tagNum")} product {S(tag, "product")} is not on shipment {S(s, "shpNum")}.");
    Pick(tag, s, line);
    var r = (JObject)JObject.FromObject(Done(S(tag, "tagNum"))); r["MobilePickingItem"] = new JObject { ["shpNum"] = Get(s, "shpNum"), ["shpItem"] = Get(line, "shpItem") };
    return r;
});
Api("DELETE", "Shipments/MobilePickingItems", (c, b) =>
{
    var tag = store.Tag(Q(c.Request, "tagnum"));
    if (tag == null) return Fail($"Tag {Q(c.Request, "tagnum")} does not exist.");
    var shpnum = Q(c.Request, "shpnum");
    if (D(tag, "shpNum") == 0 || (Store.Num(shpnum) != 0 && !Eq(Get(tag, "shpNum"), shpnum))) return Fail(Store.Num(shpnum) == 0 ? $"Tag {S(tag, "tagNum")} is not picked on any shipment." : $"Tag {S(tag, "tagNum")} is not picked on shipment {shpnum}.");
    var item = new JObject { ["shpNum"] = Get(tag, "shpNum"), ["shpItem"] = Get(tag, "shpItem") };
    Unpick(tag);
    var r = (JObject)JObject.FromObject(Done(S(tag, "tagNum"))); r["MobilePickingItem"] = item;
    return r;
});
Api("POST", "Shipments/MobilePickingItems/TagSubstitute", (c, b) =>
{
    var s = Shp(S(b, "shpNum")); var tag = store.Tag(S(b, "tagNum"));
    var err = PickCheck(s, tag, S(b, "tagNum")); if (err != null) return err;
    var old = Picked(Get(s, "shpNum"), D(b, "shpItem")).LastOrDefault(t => Eq(Get(t, "product"), S(tag, "product")));
    if (old == null) return Fail($"No tag of product {S(tag, "product")} is picked on shipment {S(s, "shpNum")} to substitute.");
    var line = ShpLines(s).OfType<JObject>().First(i => Eq(Get(i, "shpItem"), Get(old, "shpItem")));
    Unpick(old); Pick(tag, s, line);
    var r = (JObject)JObject.FromObject(Done(S(tag, "tagNum"))); r["MobilePickingItemSubstitute"] = new JObject { ["shpNum"] = Get(s, "shpNum"), ["shpItem"] = Get(line, "shpItem") };
    return r;
});
Api("GET", "Shipments/CheckCompleteSalesOrder", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    if (s == null) return new { CheckCompleteSalesOrder = new { CompleteSalesOrder = new object[0] }, errors = new[] { new { _errorMsg = $"Shipment {Q(c.Request, "shpnum")} does not exist.", _errorNum = "1" } } };
    var full = ShpLines(s).OfType<JObject>().All(i => Picked(Get(s, "shpNum"), Get(i, "shpItem")).Sum(t => D(t, "inventInt")) >= D(i, "quantity"));
    return new { CheckCompleteSalesOrder = new { CompleteSalesOrder = new[] { new { completeOrders = D(s, "ordnum") != 0 && full ? "YES" : "NO" } } }, errors = new object[0] };
});
Api("GET", "Shipments", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    return s == null ? Fail($"Shipment {Q(c.Request, "shpnum")} does not exist.") : new { Shipments = new { Shipment = new[] { Project(s, Q(c.Request, "fields"), "items") } }, errors = ok };
});
Api("POST", "Shipments", (c, b) =>
{
    var rows = Rows(b, "Shipments", "Shipment");
    if (rows.Length == 0) return Fail("No shipment given.");
    string last = null;
    foreach (var row in rows)
    {
        if (D(row, "shpnum") == 0)
        {
            string loc = S(row, "loc"), dest = S(row, "destloc");
            if (store.Find("locations", "loc", loc) == null) return Fail($"Location {loc} is not valid.");
            if (store.Find("locations", "loc", dest) == null) return Fail($"Destination location {dest} is not valid.");
            if (Eq(loc, dest)) return Fail("Source and destination locations must differ.");
            var n = store.All("shipments").Select(x => D(x, "shpNum")).DefaultIfEmpty(7000).Max() + 1;
            store.A("shipments").Add(new JObject { ["shpNum"] = n, ["loc"] = loc, ["destLoc"] = dest, ["shpStatus"] = "A", ["quickTransfer"] = true, ["vendor"] = "", ["ordnum"] = 0, ["custpo"] = "", ["custname"] = "Transfer to " + dest, ["readyTime"] = "", ["enterDate"] = Today(), ["actualLdWeight"] = 0, ["weightUnit"] = "LBS", ["items"] = new JArray() });
            var r = (JObject)JObject.FromObject(Done(n.ToString(), new[] { new { procMsg = $"Quick transfer shipment {n} created from {loc} to {dest}.", procNum = "0" } }));
            return r;
        }
        var s = Shp(S(row, "shpnum"));
        if (s == null) return Fail($"Shipment {S(row, "shpnum")} does not exist.");
        Merge(s, row, "shpnum");
        last = S(s, "shpNum");
    }
    return Done(last, new[] { new { procMsg = $"Shipment {last} updated.", procNum = "0" } });
});
Api("POST", "Shipments/StatusChange", (c, b) =>
{
    var msgs = new List<object>(); string last = null;
    foreach (var row in Rows(b, "Shipments", "Shipment"))
    {
        var s = Shp(S(row, "shpnum"));
        if (s == null) return Fail($"Shipment {S(row, "shpnum")} does not exist.");
        var st = S(row, "shpstatus");
        if (!InList(row, "shpstatus", "A,P,R,O,D,V")) return Fail($"Status {st} is not valid.");
        Merge(s, row, "shpnum", "completeOrders", "stopPODMissing", "stopZeroPrice", "stopZeroCost", "stopOtherTruckBookings", "createUSCustomsEDI");
        if (st == "O" || st == "D") foreach (var t in Picked(Get(s, "shpNum"))) Set(t, "tagStatus", "S");
        if (Get(row, "completeOrders")?.Type == JTokenType.Boolean && (bool)Get(row, "completeOrders")) { var so = Order(S(s, "ordnum")); if (so != null) Set(so, "ordStatus", "C"); }
        msgs.Add(new { msg = $"Shipment {S(s, "shpNum")} status changed to {st}." }); last = S(s, "shpNum");
    }
    return last == null ? Fail("No shipment given.") : Done(last, msgs);
});
Api("GET", "Sales/Shipment", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    return s == null ? Fail($"Shipment {Q(c.Request, "shpnum")} does not exist.") : new { Shipments = new { Shipment = new[] { Project(s, null, "items") } }, errors = ok };
});
Api("POST", "Sales/Shipment", (c, b) =>
{
    string last = null;
    foreach (var row in Rows(b, "Shipments", "Shipment"))
    {
        var s = Shp(S(row, "shpNum"));
        if (s == null) return Fail($"Shipment {S(row, "shpNum")} does not exist.");
        if (!string.IsNullOrEmpty(S(row, "vendor")) && store.Find("vendors", "vendor", S(row, "vendor")) == null) return Fail($"Carrier {S(row, "vendor")} does not exist.");
        Merge(s, row, "shpNum", "RECID", "HASH", "RECID_UDF", "HASH_UDF");
        last = S(s, "shpNum");
    }
    return last == null ? Fail("No shipment given.") : Done(last, new[] { new { procMsg = $"Shipment {last} saved.", procNum = "0" } });
});
Api("GET", "Shipments/TruckInspection", (c, b) =>
{
    var s = Shp(Q(c.Request, "shpnum"));
    if (s == null) return Fail($"Shipment {Q(c.Request, "shpnum")} does not exist.");
    var ti = new JObject { ["shpnum"] = Get(s, "shpNum"), ["ordnum"] = Get(s, "ordnum"), ["vendor"] = Get(s, "vendor"), ["custpo"] = Get(s, "custpo"), ["custname"] = Get(s, "custname"), ["loc"] = Get(s, "loc") };
    foreach (var k in new[] { "tiOutsideWallPanels", "tiInsideWallPanels", "tiInsideFloor", "tiSlidingAxels", "tiDryRunWithForklift", "tiLoadable", "tiTrailerYear", "tiComments" }) ti[k] = Get(s, k)?.DeepClone() ?? JValue.CreateNull();
    return new { TruckInspections = new { TruckInspection = new[] { ti } }, errors = ok };
});
Api("POST", "Shipments/TruckInspection", (c, b) =>
{
    string last = null;
    foreach (var row in Rows(b, "TruckInspections", "TruckInspection"))
    {
        var s = Shp(S(row, "shpnum"));
        if (s == null) return Fail($"Shipment {S(row, "shpnum")} does not exist.");
        foreach (var p in row.Properties().Where(p => p.Name.StartsWith("ti", StringComparison.OrdinalIgnoreCase))) Set(s, p.Name, p.Value.DeepClone());
        last = S(s, "shpNum");
    }
    return last == null ? Fail("No inspection given.") : Done(last);
});
Api("GET", "Shipments/ItemTags", (c, b) => new { Tags = new { TagHeader = Picked(Q(c.Request, "shpnum"), Q(c.Request, "shpitem")).Select(t => Project(t, null, "details")) }, errors = ok });
Api("POST", "Shipments/Print/MobileBOL", (c, b) =>
{
    var s = Shp(S(b, "shpnum"));
    if (s == null) return Fail($"Shipment {S(b, "shpnum")} does not exist.");
    if (string.IsNullOrEmpty(S(s, "bolNum"))) Set(s, "bolNum", "BOL" + S(s, "shpNum"));
    Set(s, "bolPrinted", true); Set(s, "bolDate", Today());
    store.A("prints").Add(new JObject { ["kind"] = "BOL", ["shpnum"] = Get(s, "shpNum"), ["bolNum"] = Get(s, "bolNum"), ["user"] = UserOf(c), ["time"] = DateTime.Now.ToString("s") });
    return Done(S(s, "bolNum"));
});
Api("GET", "Reporting/Document", (c, b) =>
{
    var s = Shp(Q(c.Request, "docnumber"));
    if (s == null) return new { image = "", errors = new[] { new { _errorMsg = $"Document {Q(c.Request, "document")} {Q(c.Request, "docnumber")} not found.", _errorNum = "1" } } };
    var lines = new List<string> { Q(c.Request, "document"), $"Shipment {S(s, "shpNum")}  Order {S(s, "ordnum")}  Location {S(s, "loc")}", $"Customer {S(s, "custname")}  Carrier {S(s, "vendor")}", "" };
    foreach (var i in ShpLines(s).OfType<JObject>())
    {
        var tags = Picked(Get(s, "shpNum"), Get(i, "shpItem")).ToList();
        lines.Add($"Item {S(i, "shpItem")}: {S(i, "product")} {S(i, "productDesc")}  {tags.Sum(t => D(t, "inventInt"))}/{S(i, "quantity")} {S(i, "quantityDesc")}");
        lines.AddRange(tags.Select(t => $"    Tag {S(t, "tagNum")}  {S(t, "inventInt")} {S(t, "inventIntUnit")}"));
    }
    return new { image = Convert.ToBase64String(Pdf(lines)), errors = new object[0] };
});
Api("POST", "Shipments/DocSignature", (c, b) =>
{
    if (string.IsNullOrEmpty(S(b, "image"))) return Fail("Signature image is empty.");
    store.A("signatures").Add(new JObject { ["doctype"] = S(b, "doctype"), ["dockey"] = S(b, "dockey"), ["image"] = S(b, "image"), ["user"] = UserOf(c), ["time"] = DateTime.Now.ToString("s") });
    return Done(S(b, "dockey"));
});

// ---- order and item notes (orditem 0 = order header note) ----
IEnumerable<JObject> Notes(object ordnum, object orditem, string type) => store.All("notes").Where(n => Eq(Get(n, "ordnum"), ordnum) && D(n, "orditem") == Store.Num(orditem?.ToString()) && (string.IsNullOrEmpty(type) || Eq(Get(n, "noteType"), type))).OrderBy(n => D(n, "notePage"));
object SaveNotes(HttpContext c, JObject b)
{
    var rows = Rows(b, "Notes", "Note");
    if (rows.Length == 0) return Fail("No note given.");
    foreach (var row in rows)
    {
        if (Order(S(row, "ordnum")) == null) return Fail($"Order {S(row, "ordnum")} does not exist.");
        var note = Notes(S(row, "ordnum"), S(row, "orditem") ?? "0", S(row, "noteType")).FirstOrDefault(n => D(n, "notePage") == D(row, "notePage"));
        if (note == null) store.A("notes").Add(note = new JObject { ["ordnum"] = D(row, "ordnum"), ["orditem"] = D(row, "orditem"), ["noteType"] = S(row, "noteType"), ["notePage"] = D(row, "notePage") });
        note["comments"] = S(row, "comments"); note["noteDate"] = Today(); note["noteTime"] = DateTime.Now.ToString("HH:mm:ss"); note["noteUser"] = UserOf(c);
    }
    return Done(S(rows[0], "ordnum"));
}
Api("GET", "SalesOrders/Notes", (c, b) => new { Notes = new { Note = Notes(Q(c.Request, "ordnum"), 0, Q(c.Request, "notetype")) }, errors = ok });
Api("POST", "SalesOrders/Notes", SaveNotes);
Api("GET", "SalesOrders/Item/Notes", (c, b) => new { Notes = new { Note = Notes(Q(c.Request, "ordnum"), Q(c.Request, "orditem"), Q(c.Request, "notetype")) }, errors = ok });
Api("POST", "SalesOrders/Item/Notes", SaveNotes);

// ---- inventory: tag info, printing, editing, splitting, categories ----
object NoTag(string n) => Fail($"Tag {n} does not exist.");
JObject Cats(JObject tag, JObject into)
{
    var cfg = store.Find("categories", "proType", S(tag, "proType"));
    for (int i = 1; i <= 6; i++)
    {
        into[$"tagCat{i}"] = S(tag, $"tagCat{i}") ?? "";
        into[$"tagCat{i}Label"] = (Get(cfg, "labels") as JArray)?.ElementAtOrDefault(i - 1)?.ToString() ?? "";
        into[$"tagCat{i}Type"] = (Get(cfg, "types") as JArray)?.ElementAtOrDefault(i - 1)?.ToString() ?? "";
    }
    return into;
}
Api("GET", "Inventory/MobileTagsInfo", (c, b) =>
{
    var t = store.Tag(Q(c.Request, "tagnum"));
    if (t == null) return NoTag(Q(c.Request, "tagnum"));
    var info = new JObject { ["Product"] = S(t, "product"), ["ProductDesc"] = S(t, "productDesc"), ["Attributes"] = S(t, "attributes") ?? "", ["loc"] = S(t, "loc"), ["InventDec"] = D(t, "inventDec"), ["InventDecUnit"] = S(t, "inventDecUnit"), ["Lineal"] = D(t, "linealQuantity"), ["TagStatus"] = S(t, "tagStatus"), ["Received"] = S(t, "received") ?? "", ["Made"] = S(t, "prdDate") ?? "", ["SalesOrder"] = D(t, "stageOrdNum") != 0 ? S(t, "stageOrdNum") : "", ["Shipment"] = D(t, "shpNum") != 0 ? S(t, "shpNum") : "", ["ConsumedWorkOrder"] = S(t, "consumedWorkOrder") ?? "", ["ProducedWorkOrder"] = S(t, "producedWorkOrder") ?? "", ["Receipt"] = S(t, "receipt") ?? "", ["InvAdj"] = S(t, "invAdj") ?? "", ["TagType"] = S(t, "tagType"), ["enableTagType"] = true };
    return new { TagsInfo = new { Tag = new[] { Cats(t, info) } }, errors = ok };
});
Api("GET", "Inventory/LocTagPrinters", (c, b) => new { TagPrinters = store.All("printers").Where(p => InList(p, "loc", Q(c.Request, "loc"))), errors = ok });
Api("POST", "Inventory/PrintTag", (c, b) =>
{
    var t = store.Tag(S(b, "tagnum"));
    if (t == null) return NoTag(S(b, "tagnum"));
    // No printer id: the tag prints on its location's printer.
    var p = store.All("printers").FirstOrDefault(x => string.IsNullOrEmpty(S(b, "printerid")) ? Eq(Get(x, "loc"), S(t, "loc")) : Eq(Get(x, "printerid"), S(b, "printerid")));
    if (p == null) return Fail(string.IsNullOrEmpty(S(b, "printerid")) ? $"Location {S(t, "loc")} has no tag printer." : $"Printer {S(b, "printerid")} does not exist.");
    store.A("prints").Add(new JObject { ["kind"] = "TAG", ["tagnum"] = S(t, "tagNum"), ["loc"] = S(b, "loc"), ["printerid"] = S(p, "printerid"), ["user"] = UserOf(c), ["time"] = DateTime.Now.ToString("s") });
    return Done(S(t, "tagNum"));
});
JArray Details(JObject t) => (JArray)(t["details"] ??= new JArray());
Api("GET", "Inventory/MobileTags", (c, b) =>
{
    var t = store.Tag(Q(c.Request, "tagnum"));
    if (t == null) return NoTag(Q(c.Request, "tagnum"));
    var dtl = Details(t).OfType<JObject>().ToList();
    var tag = new JObject { ["tagNum"] = S(t, "tagNum"), ["tagType"] = S(t, "tagType"), ["proType"] = S(t, "proType"), ["product"] = S(t, "product"), ["attributesKey"] = D(t, "attributesKey"), ["pieces"] = D(t, "inventInt"), ["piecesUnit"] = S(t, "inventIntUnit"), ["quantity"] = D(t, "inventDec"), ["quantityUnit"] = S(t, "inventDecUnit"), ["weightQuantity"] = D(t, "weightQuantity"), ["weightUnit"] = S(t, "weightUnit"), ["shrinkage"] = D(t, "shrinkage"), ["shrinkageUpd"] = false, ["dtlGrade"] = dtl.Count > 0, ["dtlWidth"] = false, ["dtlLength"] = dtl.Count > 0, ["dtlDecLength"] = false, ["dtlSize"] = dtl.Count > 0, ["sizeLabel"] = "Size", ["useGrid"] = (bool?)Get(store.Find("categories", "proType", S(t, "proType")), "useGrid") ?? dtl.Count > 0, ["qtyUpdMethod"] = "", ["dtlUpdMethod"] = "", ["vendor"] = S(t, "vendor") ?? "", ["shipFrom"] = S(t, "shipFrom") ?? "", ["agedDate"] = S(t, "agedDate") ?? "", ["mark"] = S(t, "mark") ?? "", ["loc"] = S(t, "loc"), ["promptPrint"] = false };
    var attrs = (Get(store.Find("categories", "proType", S(t, "proType")), "attributes") as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
    var list = new List<object>();
    for (int i = 1; i <= 15; i++)
    {
        var a = attrs.ElementAtOrDefault(i - 1);
        tag[$"attribute{i:00}"] = S(t, $"attribute{i:00}") ?? ""; tag[$"attribute{i:00}Label"] = S(a, "label") ?? ""; tag[$"attribute{i:00}Type"] = S(a, "type") ?? "";
        list.AddRange(((Get(a, "values") as JArray) ?? new JArray()).Select(v => new { fieldName = $"attribute{i:00}", fieldValue = v.ToString(), seq = list.Count + 1 }));
    }
    return new { Tags = new { Tag = new[] { Cats(t, tag) }, Detail = dtl.Select(d => { var x = Project(d, null, "recid"); x["tagNum"] = S(t, "tagNum"); x["product"] = S(t, "product"); return x; }), List = list }, errors = ok };
});
Api("POST", "Inventory/MobileTags", (c, b) =>
{
    var rows = Rows(b, "Tags", "Tag");
    if (rows.Length == 0) return Fail("No tag given.");
    var t = store.Tag(S(rows[0], "tagNum"));
    if (t == null) return NoTag(S(rows[0], "tagNum"));
    var row = rows[0];
    if (Get(row, "pieces") != null) { Set(t, "inventInt", D(row, "pieces")); Set(t, "piecesQuantity", D(row, "pieces")); }
    if (Get(row, "quantity") != null) Set(t, "inventDec", D(row, "quantity"));
    Merge(t, row, "tagNum", "pieces", "quantity", "piecesUnit", "quantityUnit", "promptPrint", "useGrid", "sizeLabel", "shrinkageUpd", "qtyUpdMethod", "dtlUpdMethod", "dtlGrade", "dtlWidth", "dtlLength", "dtlDecLength", "dtlSize");
    var dets = Rows(b, "Tags", "Detail");
    if (dets.Length > 0)
    {
        var arr = new JArray(dets.Select((d, n) => { var x = Project(d, null, "tagNum", "product", "Attribute", "FinalQty", "WidthQty"); x["recid"] = n + 1; return x; }));
        t["details"] = arr;
        Set(t, "inventInt", dets.Sum(d => D(d, "pieces"))); Set(t, "piecesQuantity", dets.Sum(d => D(d, "pieces")));
        if (dets.Any(d => D(d, "volume") != 0)) Set(t, "inventDec", dets.Sum(d => D(d, "volume")));
    }
    return Done(S(t, "tagNum"));
});
Api("POST", "Inventory/MobileTagsCategory", (c, b) =>
{
    var before = new JArray(); string last = null;
    foreach (var row in Rows(b, "Tags", "Tag"))
    {
        var t = store.Tag(S(row, "tagNum"));
        if (t == null) return NoTag(S(row, "tagNum"));
        var img = new JObject { ["tagnum"] = S(t, "tagNum") };
        for (int i = 1; i <= 6; i++) { img[$"tagCat{i}"] = S(t, $"tagCat{i}") ?? ""; if (Get(row, $"tagCat{i}") != null && Get(row, $"tagCat{i}").Type != JTokenType.Null) Set(t, $"tagCat{i}", S(row, $"tagCat{i}")); }
        before.Add(img); last = S(t, "tagNum");
    }
    if (last == null) return Fail("No tag given.");
    var r = (JObject)JObject.FromObject(Done(last)); r["BeforeImage"] = new JObject { ["Tag"] = before };
    return r;
});
// A detail line's volume and lineal feet per piece: the app multiplies them by the line's pieces.
string PerPiece(JObject d, string k) => D(d, "pieces") == 0 ? "0" : Math.Round(D(d, k) / D(d, "pieces"), 6).ToString(CultureInfo.InvariantCulture);
var splitTypes = new Dictionary<string, string>();
Api("GET", "Inventory/MobileTagsSplit", (c, b) =>
{
    var t = store.Tag(Q(c.Request, "tagnum"));
    if (t == null) return NoTag(Q(c.Request, "tagnum"));
    var dtl = Details(t).OfType<JObject>().ToList();
    if (!string.IsNullOrEmpty(Q(c.Request, "newtagtype"))) splitTypes[S(t, "tagNum")] = Q(c.Request, "newtagtype"); // the new tag's type the app last asked for
    var tag = new { useGrid = dtl.Count > 0 ? "yes" : "no", origQty = S(t, "inventInt"), pcsNomVol = S(t, "inventDec"), pcsVolUnit = S(t, "inventDecUnit"), castFor = S(t, "inventIntUnit"), sizeLabel = "Size", POSTtagNum = S(t, "tagNum"), POSTupdateQty = "0", POSTshpNum = "0", POSTnewtagType = string.IsNullOrEmpty(Q(c.Request, "newtagtype")) ? S(t, "tagType") : Q(c.Request, "newtagtype"), POSTdisburse = "yes" };
    return new { TagSplit = new { Tag = new[] { tag }, TagDetail = dtl.Select(d => new { pcsSize = S(d, "pcsSize"), pcsLength = S(d, "pcsLength"), grade = S(d, "grade"), updateQty = "0", origQty = S(d, "pieces"), recRecid = S(d, "recid"), action = "", pcsNomVol = PerPiece(d, "volume"), linealQty = PerPiece(d, "linealQty") }) }, errors = ok };
});
Api("POST", "Inventory/MobileTagsSplit", (c, b) =>
{
    var head = Rows(b, "TagSplit", "Tag").FirstOrDefault();
    var t = store.Tag(S(head, "POSTtagNum"));
    if (t == null) return NoTag(S(head, "POSTtagNum"));
    if (S(t, "tagStatus") != "A") return Fail($"Tag {S(t, "tagNum")} is not available (status {S(t, "tagStatus")}).");
    bool disburse = !string.Equals(S(head, "POSTdisburse"), "RETURN", StringComparison.OrdinalIgnoreCase);
    double orig = D(t, "inventInt"), moved;
    var nt = (JObject)t.DeepClone();
    var dets = Rows(b, "TagSplit", "TagDetail").Where(d => Store.Num(S(d, "updateQty")) > 0).ToList();
    if (dets.Count > 0)
    {
        var newDets = new JArray();
        foreach (var d in dets)
        {
            var od = Details(t).OfType<JObject>().FirstOrDefault(x => Eq(Get(x, "recid"), S(d, "recRecid")));
            double have = D(od, "pieces"), q = D(d, "updateQty"), m = disburse ? q : have - q;
            if (od == null || q > have || m <= 0) return Fail($"Split quantity {q} is not valid for detail {S(d, "recRecid")}.");
            var nd = (JObject)od.DeepClone(); Set(nd, "pieces", m); Set(nd, "recid", newDets.Count + 1); newDets.Add(nd);
            foreach (var k in new[] { "volume", "linealQty", "weightQuantity" }) { Set(nd, k, Math.Round(D(od, k) * m / have, 3)); Set(od, k, Math.Round(D(od, k) * (have - m) / have, 3)); }
            Set(od, "pieces", have - m);
        }
        nt["details"] = newDets;
        moved = newDets.Sum(d => D((JObject)d, "pieces"));
    }
    else
    {
        double q = D(head, "POSTupdateQty"); moved = disburse ? q : orig - q;
        if (q <= 0 || q >= orig) return Fail($"Split quantity must be more than 0 and less than {orig}.");
        nt["details"] = new JArray();
    }
    double ratio = orig == 0 ? 0 : moved / orig;
    var newNum = (store.All("tags").Select(x => Store.Num(S(x, "tagNum"))).DefaultIfEmpty(100000).Max() + 1).ToString();
    Set(nt, "tagNum", newNum); Set(nt, "tagType", splitTypes.Remove(S(t, "tagNum"), out var asked) ? asked : string.IsNullOrEmpty(S(head, "POSTnewtagType")) ? S(t, "tagType") : S(head, "POSTnewtagType"));
    foreach (var k in new[] { "inventDec", "linealQuantity", "volumeQuantity", "weightQuantity" }) { var v = D(t, k); Set(nt, k, Math.Round(v * ratio, 3)); Set(t, k, Math.Round(v - v * ratio, 3)); }
    Set(nt, "inventInt", moved); Set(nt, "piecesQuantity", moved); Set(t, "inventInt", orig - moved); Set(t, "piecesQuantity", orig - moved);
    Set(nt, "tagSplit", S(t, "tagNum"));
    store.A("tags").Add(nt);
    return Done(newNum);
});

// ---- work orders and consumption ----
JObject Wo(object n) => store.Find("workOrders", "rwoNum", n);
object NoWo(object n) => new { WorkOrders = new JObject(), TrnRef = "", TrnNum = 0, errors = new[] { new { _errorMsg = $"Work order {n} does not exist.", _errorNum = "1" } } };
Api("GET", "WorkOrders", (c, b) => { var w = Wo(Q(c.Request, "rwonum")); return w == null ? NoWo(Q(c.Request, "rwonum")) : new { WorkOrders = new { OrderHeader = new[] { Project(w, null, "consumed") } }, errors = ok }; });
Api("POST", "WorkOrders", (c, b) =>
{
    var row = Rows(b, "WorkOrders", "OrderHeader").FirstOrDefault();
    if (row == null) return Fail("No work order given.");
    if (store.Find("locations", "loc", S(row, "loc")) == null) return Fail($"Location {S(row, "loc")} is not valid.");
    var w = D(row, "rwonum") == 0 ? null : Wo(S(row, "rwonum"));
    if (D(row, "rwonum") != 0 && w == null) return NoWo(S(row, "rwonum"));
    if (w == null)
    {
        var n = store.All("workOrders").Select(x => D(x, "rwoNum")).DefaultIfEmpty(9000).Max() + 1;
        store.A("workOrders").Add(w = new JObject { ["rwoNum"] = n, ["workOrderNumber"] = n.ToString(), ["rwoStatus"] = "O", ["enteredDate"] = Today(), ["userName"] = UserOf(c), ["branch"] = "01", ["loc"] = "", ["mfgRef"] = "", ["requiredDate"] = null,
            ["machineCenter"] = "", ["rwoRunNumber"] = 0, ["prodDate"] = "", ["ordNum"] = 0, ["rwoCust"] = "", ["rwoVendor"] = "", ["shift"] = "", ["completionDate"] = null, ["autoTagReuse"] = false, ["consumed"] = new JArray() });
    }
    if (S(w, "rwoStatus") == "C") return Fail($"Work order {S(w, "rwoNum")} is completed.");
    Merge(w, row, "rwonum");
    return Done(S(w, "rwoNum"));
});
Api("POST", "WorkOrders/StatusChange", (c, b) =>
{
    var w = Wo(S(b, "rwonum"));
    if (w == null) return NoWo(S(b, "rwonum"));
    if (!InList(b, "rwostatus", "O,C")) return Fail($"Status {S(b, "rwostatus")} is not valid.");
    if (Get(b, "validateOnly")?.Type == JTokenType.Boolean && (bool)Get(b, "validateOnly")) return Done(S(w, "rwoNum"));
    Set(w, "rwoStatus", S(b, "rwostatus")); Set(w, "completionDate", S(b, "completionDate") ?? Today());
    return Done(S(w, "rwoNum"));
});
Api("POST", "WorkOrders/AutoTagReuse", (c, b) =>
{
    var w = Wo(S(b, "rwonum"));
    if (w == null) return NoWo(S(b, "rwonum"));
    var on = !(Get(w, "autoTagReuse")?.Type == JTokenType.Boolean && (bool)Get(w, "autoTagReuse"));
    Set(w, "autoTagReuse", on);
    return Done(S(w, "rwoNum"), new[] { new { msg = $"Auto tag reuse is {(on ? "on" : "off")} for work order {S(w, "rwoNum")}." } });
});
Api("GET", "WorkOrders/Consumption/MobileTagsCount", (c, b) => { var w = Wo(Q(c.Request, "rwonum")); return w == null ? NoWo(Q(c.Request, "rwonum")) : new { TagCount = ((JArray)(w["consumed"] ??= new JArray())).Count, errors = ok }; });
Api("POST", "WorkOrders/Consumption/MobileTags", (c, b) =>
{
    var w = Wo(S(b, "rwonum")); var t = store.Tag(S(b, "tagnum"));
    if (w == null) return NoWo(S(b, "rwonum"));
    if (S(w, "rwoStatus") == "C") return Fail($"Work order {S(w, "rwoNum")} is completed.");
    if (t == null) return NoTag(S(b, "tagnum"));
    if (S(t, "tagStatus") != "A" || D(t, "shpNum") != 0) return Fail($"Tag {S(t, "tagNum")} is not available (status {S(t, "tagStatus")}).");
    Set(t, "tagStatus", "C"); Set(t, "consumedWorkOrder", S(w, "rwoNum"));
    var list = (JArray)(w["consumed"] ??= new JArray()); list.Add(S(t, "tagNum"));
    var msgs = new[] { ("Tag", S(t, "tagNum")), ("Product", S(t, "product")), (S(t, "inventIntUnit"), S(t, "inventInt")), (S(t, "inventDecUnit"), S(t, "inventDec")), ("Tags consumed", list.Count.ToString()) }
        .Select((x, n) => new { fieldLabel = x.Item1, fieldValue = x.Item2, fieldVisible = true, seq = n + 1 });
    return Done(S(t, "tagNum"), msgs);
});

// ---- receiving ----
Api("GET", "PurchaseOrders/Receipt", (c, b) =>
{
    var r = c.Request;
    var list = store.All("receipts").Where(x => InList(x, "rcvStatus", Q(r, "rcvStatus")) && InList(x, "rcvNum", Q(r, "rcvnum")) && InList(x, "branch", Q(r, "branch")) && InList(x, "loc", Q(r, "loc")) && SameDay(S(x, "dateRcvd"), Q(r, "dateRcvd")));
    return new { Receipts = new { ReceiptHeader = list.Select(x => Project(x, null, "items")) }, errors = list.Any() ? ok : NotFound("No receipts found.") };
});
Api("GET", "PurchaseOrders/Receipt/Items", (c, b) =>
{
    var rc = store.Find("receipts", "rcvNum", Q(c.Request, "rcvNum"));
    return new { Receipts = new { ReceiptItem = (Get(rc, "items") as JArray) ?? new JArray() }, errors = rc == null ? (object)new[] { new { _errorMsg = $"Receipt {Q(c.Request, "rcvNum")} does not exist.", _errorNum = "1" } } : ok };
});
Api("POST", "PurchaseOrders/Receipt/Items", (c, b) =>
{
    var rc = store.Find("receipts", "rcvNum", S(b, "rcvNum"));
    if (rc == null) return Fail($"Receipt {S(b, "rcvNum")} does not exist.");
    var items = ((Get(rc, "items") as JArray) ?? new JArray()).OfType<JObject>();
    var it = D(b, "rcvItem") != 0 ? items.FirstOrDefault(i => Eq(Get(i, "rcvItem"), S(b, "rcvItem"))) : items.FirstOrDefault(i => Eq(Get(i, "purItem"), S(b, "purItem")));
    if (it == null) return Fail($"Receipt {S(rc, "rcvNum")} has no item {S(b, "rcvItem")}.");
    if (D(b, "rcvQty") < 0) return Fail("Received quantity cannot be negative.");
    Set(it, "receivedInt", D(b, "rcvQty"));
    if (S(rc, "rcvStatus") == "A") Set(rc, "rcvStatus", "I");
    return Done(S(rc, "rcvNum"));
});

// ---- the foreign lock call and plain views of what the server holds (for tests) ----
app.MapPost("/api/PickWaveFG/UpdateTagDetLock", async (HttpContext ctx) =>
{
    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    lock (store.Lock) store.A("tagDetLocks").Add(new JObject { ["entries"] = JToken.Parse(string.IsNullOrWhiteSpace(text) ? "[]" : text), ["time"] = DateTime.Now.ToString("s") });
    return Results.Content("\"OK\"", "application/json");
});
app.MapGet("/files", () => { lock (store.Lock) return Results.Content(store.A("files").ToString(), "application/json"); });
app.MapGet("/store/{name}", (string name) => { lock (store.Lock) return Results.Content(store.A(name).ToString(), "application/json"); });
Soap.Map(app, store);

app.Run();

public partial class Program { }
