// Stand-in for the LumberTrack server's database: an in-memory JSON store seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LumberTrackServer
{
    public class Store
    {
        public readonly object Lock = new object();
        public JObject Db;
        public Dictionary<string, string> Sessions = new Dictionary<string, string>();
        int trn = 1000;

        public Store(string seedPath) { Db = JObject.Parse(File.ReadAllText(seedPath)); }

        public int NextTrn() => ++trn;

        public JArray A(string name) => (JArray)(Db[name] ??= new JArray());

        public IEnumerable<JObject> All(string coll) => A(coll).OfType<JObject>();

        public JObject Find(string coll, string key, object val) => All(coll).FirstOrDefault(o => Eq(Get(o, key), val));

        public JObject Tag(string tagnum) => string.IsNullOrWhiteSpace(tagnum) ? null : Find("tags", "tagNum", tagnum.Trim());

        public static JToken Get(JObject o, string name) => o?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        public static string S(JObject o, string name) => Get(o, name)?.Type == JTokenType.Null ? null : Get(o, name)?.ToString();

        public static double D(JObject o, string name) => Num(S(o, name));

        public static double Num(string s) => double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;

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

        // Copies every non-null field of src onto target, matching names without regard to case.
        public static void Merge(JObject target, JObject src, params string[] skip)
        {
            foreach (var p in src.Properties())
                if (p.Value.Type != JTokenType.Null && !skip.Contains(p.Name, StringComparer.OrdinalIgnoreCase) && p.Value.Type != JTokenType.Object && p.Value.Type != JTokenType.Array)
                    Set(target, p.Name, p.Value.DeepClone());
        }

        // The reply holds only the fields asked for (the server's "fields" parameter), under the asked names.
        public static JObject Project(JObject o, string fields, params string[] drop)
        {
            if (string.IsNullOrWhiteSpace(fields))
            {
                var c = (JObject)o.DeepClone();
                foreach (var d in drop) c.Remove(d);
                return c;
            }
            var r = new JObject();
            foreach (var f in fields.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
                r[f] = Get(o, f)?.DeepClone() ?? JValue.CreateNull();
            return r;
        }

        // Whole numbers go out without ".0": the app reads many of them into int fields.
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { Converters = { new WholeNumbers() } };
        class WholeNumbers : JsonConverter<double>
        {
            public override void WriteJson(JsonWriter w, double v, JsonSerializer s) { if (v == Math.Floor(v) && Math.Abs(v) < 1e15) w.WriteValue((long)v); else w.WriteValue(v); }
            public override double ReadJson(JsonReader r, Type t, double e, bool has, JsonSerializer s) => Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
        }

        // A one-page PDF holding the given lines (the reports the server renders).
        public static byte[] Pdf(IEnumerable<string> lines)
        {
            string Esc(string l) => new string((l ?? "").Select(ch => ch < 32 || ch > 126 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = "BT /F1 11 Tf 50 760 Td 14 TL " + string.Join(" ", lines.Select(l => "(" + Esc(l) + ") '")) + " ET";
            var objs = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++) { offsets.Add(sb.Length); sb.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
            int xref = sb.Length;
            sb.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n");
            foreach (var off in offsets) sb.Append($"{off:D10} 00000 n \n");
            sb.Append($"trailer\n<< /Size {objs.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
    }
}
