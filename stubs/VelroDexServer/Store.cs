// Stand-in for the VelroDex server's database: an in-memory JSON store seeded from seed.json, with the order, image and
// location rules that the REST controllers and the SOAP services share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelroDexServer
{
    public class Store
    {
        public const string NoOrder = "The specified order does not exist or has been deleted.";
        public readonly object Lock = new object();
        public JObject Db;
        public Dictionary<string, int> Sessions = new Dictionary<string, int>();
        int next = 10000;

        public Store(string seedPath)
        {
            Db = (JObject)Parse(File.ReadAllText(seedPath));
            // Seed dates written as "today", "today+1 09:30" etc. become real dates, so the journeys are always current.
            foreach (var v in Db.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)v.Value, @"^today([+-]\d+)?(?: (\d{1,2}:\d{2}))?$");
                if (m.Success) v.Value = Stamp(DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0) + (m.Groups[2].Success ? TimeSpan.Parse(m.Groups[2].Value) : TimeSpan.Zero));
            }
        }

        public static JToken Parse(string text) => JsonConvert.DeserializeObject<JToken>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        public static string Stamp(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        public int NextId() => ++next;

        public JArray A(string name) => (JArray)(Db[name] ??= new JArray());

        public IEnumerable<JObject> All(string coll) => A(coll).OfType<JObject>();

        public JObject Find(string coll, string key, object val) => All(coll).FirstOrDefault(o => Eq(Get(o, key), val));

        public JObject Setting(string key) => Find("settings", "Key", key);

        public static JToken Get(JToken o, string name) => (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        public static string S(JToken o, string name) => Get(o, name) is JToken t && t.Type != JTokenType.Null ? t.ToString() : null;

        public static double D(JToken o, string name) => double.TryParse(S(o, name), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;

        public static int I(JToken o, string name) => (int)D(o, name);

        public static bool B(JToken o, string name) => Get(o, name) is JToken t && (t.Type == JTokenType.Boolean ? (bool)t : D(o, name) != 0);

        public static bool Eq(JToken t, object v)
        {
            if (t == null || v == null || t.Type == JTokenType.Null) return false;
            string a = t.ToString().Trim(), b = Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
            if (double.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out var x) && double.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out var y)) return x == y;
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static void Set(JObject o, string name, JToken value)
        {
            var p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (p != null) p.Value = value ?? JValue.CreateNull(); else o[name] = value ?? JValue.CreateNull();
        }

        // The user a token was given to, when the header's user matches it; 0 otherwise.
        public int UserOfToken(string token, int userId) => token != null && Sessions.TryGetValue(token, out var u) && u == userId ? u : 0;

        // X-VelroDexAuthentication: Base64 of the JSON {UserID, ClientID, Token: {Value}}.
        public int UserOfHeader(string header)
        {
            try
            {
                var a = Parse(Encoding.UTF8.GetString(Convert.FromBase64String(header ?? ""))) as JObject;
                return UserOfToken(S(Get(a, "Token"), "Value"), I(a, "UserID"));
            }
            catch (Exception e) when (e is FormatException || e is JsonException) { return 0; }
        }

        public JObject Order(object number) => All("orders").FirstOrDefault(o => Eq(Get(o, "OrderNumber"), number) && !B(o, "Deleted"));

        // Delivered / POD returned on an order; null when done, else the server's message.
        public string SetStatus(int orderNumber, bool? delivered, bool? podReturned, int userId, JToken noteId, bool external)
        {
            var o = Order(orderNumber);
            if (o == null && external) A("orders").Add(o = new JObject { ["OrderNumber"] = orderNumber, ["External"] = true, ["Picked"] = true, ["Delivered"] = false, ["PodReturned"] = false });
            if (o == null) return NoOrder;
            if (delivered == true && B(o, "Delivered")) return "Order is already delivered/collected.";
            if (delivered == true && !B(o, "Picked")) return "Order is not marked as picked yet.";
            if (podReturned == true && B(o, "PodReturned")) return "Order is already POD returned.";
            if (delivered == true) { Set(o, "Delivered", true); Set(o, "DeliveredBy", userId); Set(o, "DeliveredAt", Stamp(DateTime.Now)); }
            if (podReturned == true) { Set(o, "PodReturned", true); Set(o, "PodReturnedAt", Stamp(DateTime.Now)); }
            A("statusChanges").Add(new JObject { ["OrderNumber"] = orderNumber, ["MarkAsDelivered"] = delivered, ["MarkAsPodReturned"] = podReturned, ["UserID"] = userId, ["MobileNoteID"] = noteId?.DeepClone(), ["IsExternalDocument"] = external, ["Time"] = Stamp(DateTime.Now) });
            return null;
        }

        public string SetLocation(int orderNumber, double latitude, double longitude, int userId)
        {
            var o = Order(orderNumber);
            if (o == null) return NoOrder;
            Set(o, "Latitude", latitude); Set(o, "Longitude", longitude);
            A("orderLocations").Add(new JObject { ["OrderNumber"] = orderNumber, ["Latitude"] = latitude, ["Longitude"] = longitude, ["UserID"] = userId, ["Time"] = Stamp(DateTime.Now) });
            return null;
        }

        // A photo or signature (ConfirmationImage fields) against a document: 4 order, 13 journey manifest, 14 external
        // document or 100, the handheld's named external document (any number), other types from "documents". Returns the saved record, or null with the message.
        public JObject AddImage(JObject img, int userId, out string error)
        {
            int type = I(img, "DocumentType");
            string number = S(img, "OrderNumber") ?? S(img, "DocumentNumber"), data = S(img, "ImageData");
            bool known = type == 4 ? Order(number) != null
                : type == 13 ? All("journeys").Any(j => Eq(Get(j, "JourneyNumber"), number) && !B(j, "Deleted"))
                : type == 14 || type == 100 || All("documents").Any(d => Eq(Get(d, "DocumentType"), type) && Eq(Get(d, "DocumentNumber"), number));
            byte[] bytes = null;
            try { bytes = Convert.FromBase64String(data ?? ""); } catch (FormatException) { }
            error = !known ? (type == 4 ? NoOrder : "The specified document does not exist or has been deleted.")
                : bytes == null || bytes.Length == 0 ? "The image is empty." : null;
            if (error != null) return null;
            int id = NextId();
            var ext = (S(img, "FileExtension") ?? "jpg").TrimStart('.');
            var saved = new JObject
            {
                ["ScanTrackImageId"] = id, ["DocumentType"] = type, ["DocumentNumber"] = number, ["UserID"] = userId, ["TimestampCreation"] = S(img, "TimestampCreation"),
                ["FileExtension"] = ext, ["ImageIntent"] = S(img, "ImageIntent"), ["IsSignature"] = B(img, "IsSignature"), ["SigneeName"] = S(img, "SigneeName"),
                ["MobileNoteID"] = Get(img, "MobileNoteID")?.DeepClone(), ["Size"] = bytes.Length, ["FullPathAndName"] = $"ScanTrack/{type}/{number}/{id}.{ext}",
                ["ImageData"] = data, ["Received"] = Stamp(DateTime.Now)
            };
            A("images").Add(saved);
            return saved;
        }
    }
}
